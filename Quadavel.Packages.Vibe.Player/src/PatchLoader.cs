/*
 * Loads a serialized patch from JSON into a Patch, building its operators through the Composition
 * and then restoring ports, state, animation timelines, patterns, links and systems. LoadAsync
 * fetches the text through the data provider, deserializes it with the source-generated context,
 * and ProcessDto runs the restore phases in a fixed order. Operators are created first and mapped
 * by their serialized id, because every later phase finds operators through that map. Each phase
 * is a separate pass over all operators, so dynamic ports exist on every operator before
 * timelines, patterns or links refer to them. Entries naming unknown ids or ports are mostly
 * skipped or logged.
 */
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Animation;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Anim;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Runtime;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Systems;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Quadavel.Common.Numerics;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Quadavel.Packages.Vibe.Player;

public static class PatchLoader
{
    /// <summary>
    /// The patch is filled in place. If the text deserializes to null, the patch is left unchanged.
    /// </summary>
    public static async Task LoadAsync( Patch patch, Composition composition, IDataProvider provider, string path )
    {
        var json = await provider.LoadTextAsync( path );
        ProcessJson( patch, composition, json );
    }


    private static void ProcessJson( Patch patch, Composition composition, string json )
    {
        // A JSON literal null yields a null DTO, so the method returns without touching the patch.
        // Malformed JSON throws out of Deserialize.
        var dto = JsonSerializer.Deserialize( json, DemoSerializerContext.Default.PatchDto );
        if ( dto == null ) return;
        
        ProcessDto( patch, composition, dto );
    }

    public static void ProcessDto( Patch patch, Composition composition, PatchDto dto )
    {
        ApplyMetadata( patch, dto );
        // The returned map is keyed by each OperatorDto.Id. Every later phase resolves operator
        // references through it, so this step must run first.
        var idToOp = InstantiateOperators( patch, composition, dto.Operators );
        // Operator states, including dynamic ports, are restored for all operators before
        // timelines, patterns and links. Those phases can refer to ports on any operator, and some
        // of those ports only exist once this pass has run.
        RestoreOperatorStates( composition, dto.Operators, idToOp );
        RestoreTimelineStates( dto.Operators, idToOp );
        RestorePatternStates( dto.Operators, idToOp );
        RestoreLinks( dto.Links, idToOp );
        RestoreSystems( patch, composition, dto.Systems );
    }


    private static void ApplyMetadata( Patch patch, PatchDto dto )
    {
        // A file without an Id gets a fresh Guid. Loading the same id-less file twice therefore
        // gives two different patch ids.
        patch.Id = dto.Id ?? Guid.NewGuid();
        patch.Name = dto.Name;
        patch.Description = dto.Description;
    }

    private static Dictionary<string, Operator> InstantiateOperators(
        Patch patch,
        Composition composition,
        List<OperatorDto> dtos )
    {
        var dict = new Dictionary<string, Operator>();
        foreach ( var opDto in dtos )
        {
            var op = composition.ResolveOperator( opDto.Type );
            // When TechnicalName has no content, the operator keeps the name it had after
            // ResolveOperator.
            if ( opDto.TechnicalName.HasContent() )
                op.TechnicalName = opDto.TechnicalName;

            patch.AddEntity( op );
            // If two DTOs share an Id, both operators are added to the patch, but the map keeps
            // only the last one. Later phases can only reach that last operator.
            dict[opDto.Id] = op;
        }
        return dict;
    }

    private static void RestoreOperatorStates(
        Composition composition,
        List<OperatorDto> dtos,
        Dictionary<string, Operator> idToOp )
    {
        foreach ( var dto in dtos )
        {
            if ( !idToOp.TryGetValue( dto.Id, out var op ) ) continue;

            if ( op is IDynamicPortOwner owner )
                RestoreDynamicPorts( owner, dto );

            RestorePorts( op, dto.Values );
            RestorePersistableState( op, dto.State, composition );
        }
    }

    private static void RestoreDynamicPorts( IDynamicPortOwner owner, OperatorDto dto )
    {
        // A null port list counts as empty. Out ports are added before in ports.
        foreach ( var portDef in dto.DynamicOutPorts ?? [] )
            AddDynamicPort( owner, portDef, PortDirection.Out );

        foreach ( var portDef in dto.DynamicInPorts ?? [] )
            AddDynamicPort( owner, portDef, PortDirection.In );
    }

    private static void AddDynamicPort(
        IDynamicPortOwner owner,
        PortDefinitionDto portDef,
        PortDirection direction )
    {
        // Trigger ports carry no value type and are added directly. A value port with no type
        // name, or a name that cannot be resolved, is dropped without a message.
        if ( portDef.Kind == PortKind.Trigger )
        {
            owner.AddDynamicTriggerPort( portDef.Name, direction, portDef.DisplayOrder, portDef.Id );
            return;
        }

        if ( portDef.ValueTypeName == null ) return;

        var type = ResolveValueType( portDef.ValueTypeName );
        if ( type != null )
            owner.AddDynamicValuePort( portDef.Name, direction, type, portDef.DisplayOrder, portDef.Id );
    }

    /// <summary>
    /// Each supported type is listed under both its full CLR name and its short or alias name, so
    /// either spelling in the file resolves without reflection.
    /// </summary>
    static readonly Dictionary<string, Type> TypeMap = new()
    {
        ["System.Single"] = typeof( float ),
        ["float"] = typeof( float ),

        ["System.Double"] = typeof( double ),
        ["double"] = typeof( double ),

        ["System.Int32"] = typeof( int ),
        ["int"] = typeof( int ),

        ["System.Int64"] = typeof( long ),
        ["long"] = typeof( long ),

        ["System.Boolean"] = typeof( bool ),
        ["bool"] = typeof( bool ),

        ["System.String"] = typeof( string ),
        ["string"] = typeof( string ),

        ["Quadavel.Common.Numerics.Vec2"] = typeof( Vec2 ),
        ["Vec2"] = typeof( Vec2 ),

        ["Quadavel.Common.Numerics.Vec3"] = typeof( Vec3 ),
        ["Vec3"] = typeof( Vec3 ),

        ["Quadavel.Common.Numerics.Vec4"] = typeof( Vec4 ),
        ["Vec4"] = typeof( Vec4 ),

        ["Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef"] = typeof( TextureRef ),
        ["TextureRef"] = typeof( TextureRef )
    };

    /// <summary>
    /// Lookups run from cheapest to broadest. For example, "System.Single, System.Private.CoreLib"
    /// misses the map. Splitting at the first comma gives "System.Single", which hits the map.
    /// Failing that, Type.GetType is tried with the full name, then with the simple name, and
    /// finally every loaded assembly is searched. The result is null if nothing matches.
    /// </summary>
    private static Type? ResolveValueType( string typeName )
    {
        if ( TypeMap.TryGetValue( typeName, out var t ) )
            return t;
        
        var simpleName = typeName.Split( ',' )[0].Trim();
        if ( TypeMap.TryGetValue( simpleName, out t ) )
            return t;
        
        // Fall back to assembly resolution
        var type = Type.GetType( typeName );
        if ( type != null ) return type;
        type = Type.GetType( simpleName );
        if ( type != null ) return type;
        
        return AppDomain.CurrentDomain.GetAssemblies()
            .Select( a => a.GetType( simpleName ) )
            .FirstOrDefault( t => t != null );
    }    
    
    private static void RestorePorts(
        Operator op,
        Dictionary<string, System.Text.Json.JsonElement> values )
    {
        foreach ( var kvp in values )
        {
            // Reserved "__" keys set operator metadata instead of port values. Other keys are
            // matched by name against input ports only, and keys with no matching SerializablePort
            // are ignored.
            if ( TryRestoreOperatorMetadata( op, kvp.Key, kvp.Value ) )
                continue;

            if ( op.FindInPortNamed( kvp.Key ) is SerializablePort port )
                SetPortValue( op, port, kvp.Value );
        }
    }
    
    private static bool TryRestoreOperatorMetadata( Operator op, string key, JsonElement element )
    {
        switch ( key )
        {
            case "__Label":
                // A JSON null clears the label. Any other non-string kind makes GetString throw.
                op.Label = element.ValueKind == JsonValueKind.Null ? null : element.GetString();
                return true;
            case "__ColorIndex":
                // GetInt32 needs a JSON number that fits in an int. The exception is not caught
                // here.
                op.ColorIndex = element.GetInt32();
                return true;
            case "__Comment":
                op.Comment = element.ValueKind == JsonValueKind.Null ? null : element.GetString();
                return true;
            case "__LlmContext":
                op.LlmContext = element.ValueKind == JsonValueKind.Null ? null : element.GetString();
                return true;
        }

        return false;
    }    
    private static void RestorePersistableState( Operator op, JsonElement? state, Composition composition )
    {
        // IJsonStateRestorer takes precedence. An operator that implements both interfaces gets
        // only RestoreState.
        if ( !state.HasValue ) return;

        if ( op is IJsonStateRestorer restorer )
        {
            restorer.RestoreState( state.Value, composition );
            return;
        }

        if ( op is IPersistableState persistable )
            persistable.State = state.Value;
    }

    private static void RestoreTimelineStates(
        List<OperatorDto> dtos,
        Dictionary<string, Operator> idToOp )
    {
        foreach ( var dto in dtos )
        {
            // Operators with no saved state have no timeline to restore.
            if ( dto.State == null || !idToOp.TryGetValue( dto.Id, out var op ) ) continue;

            if ( op is TimelineOperator timelineOp )
                RestoreTimeline( timelineOp.Timeline, dto.State.Value, idToOp );
        }
    }

    private static void RestorePatternStates(
        List<OperatorDto> dtos,
        Dictionary<string, Operator> idToOp )
    {
        foreach ( var dto in dtos )
        {
            if ( dto.State == null || !idToOp.TryGetValue( dto.Id, out var op ) ) continue;
            
            if ( op is PatternOperator patternOp )
                PatternStateRestorer.Restore( patternOp, dto.State.Value, idToOp );
        }
    }

    private static void RestoreTimeline(
        AnimationTimeline timeline,
        System.Text.Json.JsonElement state,
        Dictionary<string, Operator> idToOp )
    {
        var dto = JsonSerializer.Deserialize( state, DemoSerializerContext.Default.AnimationTimelineDto );
        if ( dto == null ) return;

        // The repeat mode name is matched case-insensitively. An unknown name makes Enum.Parse
        // throw.
        timeline.RepeatMode = Enum.Parse<RepeatMode>( dto.RepeatMode, ignoreCase: true );
        timeline.Duration = dto.Duration;

        foreach ( var clipDto in dto.Clips )
            TryRestoreContinuousClip( timeline, clipDto, idToOp );

        // A null DiscreteClips list is treated as having no discrete clips.
        foreach ( var clipDto in dto.DiscreteClips ?? [] )
            TryRestoreDiscreteClip( timeline, clipDto, idToOp );
    }

    /// <summary>
    /// Resolve port first by id, falling back to name for clips authored
    /// before Port.Id existed.
    /// </summary>
    private static void TryRestoreContinuousClip(
        AnimationTimeline timeline, AnimationClipDto dto, Dictionary<string, Operator> idToOp )
    {
        if ( !idToOp.TryGetValue( dto.OperatorId, out var op ) ) return;

        // An id lookup that returns null falls through to the name lookup. The name fallback
        // searches input ports only.
        var port = ( dto.PortId is { } id ? op.FindPortById( id ) : null )
                   ?? op.FindInPortNamed( dto.PortName );
        if ( port == null ) return;

        var clip = new AnimationClip();
        foreach ( var k in dto.Keyframes )
        {
            // Each keyframe's interpolation kind is parsed case-insensitively, and its tangents
            // are copied as stored.
            var kind = Enum.Parse<InterpolationKind>( k.Kind, ignoreCase: true );
            clip.AddKeyframe( new Keyframe( k.Time, k.Value, kind, k.TangentInX, k.TangentInY, k.TangentOutX,
                k.TangentOutY ) );
        }

        timeline.AddClip( port, dto.Component, clip );
    }

    private static void TryRestoreDiscreteClip(
        AnimationTimeline timeline,
        DiscreteClipDto dto,
        Dictionary<string, Operator> idToOp )
    {
        if ( !idToOp.TryGetValue( dto.OperatorId, out var op ) ) return;

        var port = ( dto.PortId is { } id ? op.FindPortById( id ) : null )
                   ?? op.FindInPortNamed( dto.PortName );
        // Discrete keys store raw value JSON, so the port must be a SerializablePort to know the
        // value type to convert to.
        if ( port is not SerializablePort serPort ) return;

        // Each key's time and value JSON are passed on. Values the helper cannot resolve are
        // reported through onDroppedValue, which writes a console line naming the port.
        DiscreteClipRestore.Restore(
            timeline,
            serPort,
            dto.Keys.Select( k => ( k.Time, k.ValueJson ) ),
            onDroppedValue: valueJson => Console.WriteLine(
                $"[PatchLoader] Discrete clip on port '{dto.PortName}' had a key with " +
                $"unresolvable value '{valueJson}'. Dropped." ) );
    }

    private static void RestoreLinks(
        List<LinkDto> links,
        Dictionary<string, Operator> idToOp )
    {
        foreach ( var linkDto in links )
        {
            // A link whose source or target id is not in the map is skipped without logging.
            if ( !idToOp.TryGetValue( linkDto.SourceId, out var srcOp ) ) continue;
            if ( !idToOp.TryGetValue( linkDto.TargetId, out var tgtOp ) ) continue;
            TryLinkPorts( srcOp, tgtOp, linkDto );
        }
    }

    private static void TryLinkPorts(
        Operator srcOp,
        Operator tgtOp,
        LinkDto linkDto )
    {
        try
        {
            // Each port is looked up by name and by id in the given direction. A missing port
            // throws into the catch below, so one failed link does not stop the remaining links.
            var src = srcOp.ResolvePort( linkDto.SourcePort, linkDto.SourcePortId, PortDirection.Out )
                      ?? throw new InvalidOperationException(
                          $"Port '{linkDto.SourcePort}' not found on '{srcOp.TechnicalName}'." );

            var tgt = tgtOp.ResolvePort( linkDto.TargetPort, linkDto.TargetPortId, PortDirection.In )
                      ?? throw new InvalidOperationException(
                          $"Port '{linkDto.TargetPort}' not found on '{tgtOp.TechnicalName}'." );

            src.LinkTo( tgt );
        }
        catch ( Exception ex )
        {
            // Failures from LinkTo are logged here as well. If the source operator has no Owner,
            // nothing is logged.
            srcOp.Owner?.Log.LogError(
                $"Failed to link {srcOp.TechnicalName}::{linkDto.SourcePort} to {tgtOp.TechnicalName}::{linkDto.TargetPort}: {ex.Message}" );
        }
    }

    private static void RestoreSystems( Patch patch, Composition composition, List<string> systemNames )
    {
        foreach ( var systemName in systemNames )
        {
            // ResolveSystem is called even for names whose system type is already present.
            var sys = composition.ResolveSystem( systemName );
            // Systems are deduplicated by runtime type. A repeated name in the file, or a type the
            // patch already holds, adds nothing.
            if ( !patch.Systems.Any( s => s.GetType() == sys.GetType() ) )
                patch.AddSystem( sys );
        }
    }

    private static void SetPortValue( Operator op, SerializablePort port, JsonElement element )
    {
        try
        {
            // The bool result of TrySetValue is ignored. A parse exception is written to the
            // console with the port's value type, and loading goes on with the next value.
            port.TrySetValue( ParseJsonValue( port.ValueType, element ) );
        }
        catch ( Exception ex )
        {
            Console.WriteLine( $"[PatchLoader] Error setting port '{port.Name}' on operator '{op.Type}' " +
                               $"(value type: {port.ValueType.Name}): {ex.Message}" );
        }
    }

    internal static object? ParseJsonValue( Type type, JsonElement element )
    {
        // A JSON null returns null for every target type, including value types, and that null is
        // handed on to TrySetValue.
        if ( element.ValueKind == JsonValueKind.Null ) return null;
        if ( type == typeof(float) ) return element.GetSingle();
        if ( type == typeof(double) ) return element.GetDouble();
        if ( type == typeof(int) ) return element.GetInt32();
        if ( type == typeof(long) ) return element.GetInt64();
        if ( type == typeof(bool) ) return element.GetBoolean();
        if ( type == typeof(string) ) return element.GetString();
        // Enums must be stored as names and are matched case-insensitively. A numeric JSON value
        // makes GetString throw.
        if ( type.IsEnum )
        {
            var str = element.GetString();
            return str == null ? null : Enum.Parse( type, str, ignoreCase: true );
        }

        // Vectors are read from objects with X, Y, Z and W properties. For example, {"X":1,"Y":2}
        // becomes Vec2(1, 2).
        if ( type == typeof(Vec2) ) return ParseVec2( element );
        if ( type == typeof(Vec3) ) return ParseVec3( element );
        if ( type == typeof(Vec4) ) return ParseVec4( element );

        // TextureRef is re-serialized to raw text and deserialized through the source-generated
        // context.
        if ( type == typeof(TextureRef) )
            return JsonSerializer.Deserialize( element.GetRawText(), DemoSerializerContext.Default.TextureRef );

        // Only source-generated metadata is used: the context's options resolve no other type, so
        // a type the context does not know throws NotSupportedException.
        var typeInfo = DemoSerializerContext.Default.GetTypeInfo( type );
        return typeInfo != null
            ? JsonSerializer.Deserialize( element.GetRawText(), typeInfo )
            : JsonSerializer.Deserialize( element.GetRawText(), type, DemoSerializerContext.Default.Options );
    }

    private static Vec2 ParseVec2( JsonElement e )
    {
        // Property names are case-sensitive. A missing property makes GetProperty throw
        // KeyNotFoundException, and extra properties are ignored.
        return new Vec2( e.GetProperty( "X" ).GetSingle(),
            e.GetProperty( "Y" ).GetSingle() );
    }

    private static Vec3 ParseVec3( JsonElement e )
    {
        return new Vec3( e.GetProperty( "X" ).GetSingle(),
            e.GetProperty( "Y" ).GetSingle(),
            e.GetProperty( "Z" ).GetSingle() );
    }

    private static Vec4 ParseVec4( JsonElement e )
    {
        return new Vec4( e.GetProperty( "X" ).GetSingle(),
            e.GetProperty( "Y" ).GetSingle(),
            e.GetProperty( "Z" ).GetSingle(),
            e.GetProperty( "W" ).GetSingle() );
    }
}
