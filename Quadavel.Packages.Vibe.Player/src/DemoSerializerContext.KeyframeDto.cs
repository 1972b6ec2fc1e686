/*
 * Describes to System.Text.Json how KeyframeDto maps to JSON, and builds the JSON type metadata
 * for LinkDto. Reads go through property metadata whose getters and setters cast the untyped
 * object back to KeyframeDto. Writes use a hand-written handler that emits properties in a fixed
 * order and skips empty ones. The KeyframeDto property array, its constructor-parameter list and
 * its serialize handler all use the same seven names in the same order, so a change to one must be
 * made in all three. LinkDto metadata is built only when no runtime custom converter supplies it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Quadavel.Packages.Vibe.Player;

internal partial class DemoSerializerContext : JsonSerializerContext
{
    /// <summary>
    /// Builds one JsonPropertyInfo per KeyframeDto property from the given options and returns them
    /// in declaration order. The serializer calls this lazily through a
    /// PropertyMetadataInitializer, so the options it receives are the ones the type info was
    /// created with.
    /// </summary>
    private static JsonPropertyInfo[] KeyframeDtoPropInit(JsonSerializerOptions options)
    {
        // The size must equal the number of entries filled below. Adding an eighth property
        // without raising it throws IndexOutOfRangeException at index 7.
        JsonPropertyInfo[] properties = new JsonPropertyInfo[7];
        // Each entry pairs a static getter and setter that cast the boxed object to KeyframeDto,
        // so no reflection is needed on the hot path. AttributeProviderFactory is the only
        // reflective lookup, and it runs only if someone asks for the property's attributes.
        var info0 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).Time,
            Setter = static (obj, value) => __set_KeyframeDto_Time((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Time",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("Time", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        // CreatePropertyInfo binds these values to the options, so converters and naming policy
        // come from options unless Converter or JsonPropertyName is set. Both are null here.
        properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);
        var info1 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).Value,
            Setter = static (obj, value) => __set_KeyframeDto_Value((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Value",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
        var info2 = new JsonPropertyInfoValues<string>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).Kind,
            Setter = static (obj, value) => __set_KeyframeDto_Kind((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Kind",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("Kind", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), [], null),
        };
        // Kind is the only reference-typed property, so it is the only one that gets nullability
        // flags.
        properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);
        // Marking get and set as non-nullable means the serializer treats a null Kind as an
        // annotation violation when the options enforce nullable annotations. The fast-path
        // handler below simply omits a null Kind.
        properties[2].IsGetNullable = false;
        properties[2].IsSetNullable = false;
        // The four tangent properties use WhenWritingDefault, so a tangent equal to 0 is left out
        // of the output. A missing tangent then reads back as 0, the float default, giving a round
        // trip without loss.
        var info3 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).TangentInX,
            Setter = static (obj, value) => __set_KeyframeDto_TangentInX((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "TangentInX",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("TangentInX", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        properties[3] = JsonMetadataServices.CreatePropertyInfo(options, info3);
        var info4 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).TangentInY,
            Setter = static (obj, value) => __set_KeyframeDto_TangentInY((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "TangentInY",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("TangentInY", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        properties[4] = JsonMetadataServices.CreatePropertyInfo(options, info4);
        var info5 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).TangentOutX,
            Setter = static (obj, value) => __set_KeyframeDto_TangentOutX((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "TangentOutX",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("TangentOutX", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        properties[5] = JsonMetadataServices.CreatePropertyInfo(options, info5);
        var info6 = new JsonPropertyInfoValues<float>
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto),
            Converter = null,
            Getter = static obj => ((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj).TangentOutY,
            Setter = static (obj, value) => __set_KeyframeDto_TangentOutY((Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto)obj, value),
            IgnoreCondition = JsonIgnoreCondition.WhenWritingDefault,
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "TangentOutY",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto).GetProperty("TangentOutY", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(float), [], null),
        };
        // The last index is 6, matching the array length of 7 declared above.
        properties[6] = JsonMetadataServices.CreatePropertyInfo(options, info6);
        return properties;
    }
    /// <summary>
    /// Fast-path writer used when serializing KeyframeDto directly to a Utf8JsonWriter. Its skip
    /// rules must match the ignore conditions in KeyframeDtoPropInit, or metadata-driven and
    /// fast-path output would differ.
    /// </summary>
    private void KeyframeDtoSerializeHandler(System.Text.Json.Utf8JsonWriter writer, Quadavel.Packages.Vibe.Player.DomainModels.KeyframeDto value)
    {
        // A null keyframe is written as the JSON literal null rather than an empty object.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteStartObject();
        // Time and Value have no ignore condition, so they are always written, even when 0.
        writer.WriteNumber(PropName_Time, value.Time);
        writer.WriteNumber(PropName_Value, value.Value);
        // Each value is read into a local once, so the property getter runs a single time per
        // write.
        string? Kind = value.Kind;
        // Null Kind is omitted instead of being written as null. Reading such output back leaves
        // Kind at whatever the setter path or constructor assigns when the key is absent.
        if (Kind != null)
        {
            writer.WriteString(PropName_Kind, Kind);
        }
        float TangentInX = value.TangentInX;
        // Equality with 0f is the WhenWritingDefault test. Because float equality treats -0f and
        // 0f as equal, a negative-zero tangent is also skipped. For example, with TangentInX = 0.5
        // and the other three tangents at 0, only the TangentInX entry follows Kind.
        if (!global::System.Collections.Generic.EqualityComparer<float>.Default.Equals(0f, TangentInX))
        {
            writer.WriteNumber(PropName_TangentInX, TangentInX);
        }
        float TangentInY = value.TangentInY;
        if (!global::System.Collections.Generic.EqualityComparer<float>.Default.Equals(0f, TangentInY))
        {
            writer.WriteNumber(PropName_TangentInY, TangentInY);
        }
        float TangentOutX = value.TangentOutX;
        if (!global::System.Collections.Generic.EqualityComparer<float>.Default.Equals(0f, TangentOutX))
        {
            writer.WriteNumber(PropName_TangentOutX, TangentOutX);
        }
        float TangentOutY = value.TangentOutY;
        if (!global::System.Collections.Generic.EqualityComparer<float>.Default.Equals(0f, TangentOutY))
        {
            writer.WriteNumber(PropName_TangentOutY, TangentOutY);
        }
        // The object is closed only after all optional entries, so the written property order is
        // fixed: Time, Value, Kind, then the four tangents in In-X, In-Y, Out-X, Out-Y order.
        writer.WriteEndObject();
    }
    /// <summary>
    /// Describes a seven-parameter KeyframeDto constructor whose parameter names equal the property
    /// names. This equality lets the serializer match JSON entries to constructor arguments.
    /// Position gives the argument slot and matches the index used for that property in
    /// KeyframeDtoPropInit.
    /// </summary>
    private static JsonParameterInfoValues[] KeyframeDtoCtorParamInit()
    {
        return [
            new()
            {
                // HasDefaultValue is false for every parameter, so an entry absent from the JSON
                // gets the type's default: 0 for the floats and null for Kind. Null Kind happens
                // even though Kind is marked IsNullable = false.
                Name = "Time",
                ParameterType = typeof(float),
                Position = 0,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "Value",
                ParameterType = typeof(float),
                Position = 1,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "Kind",
                ParameterType = typeof(string),
                Position = 2,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "TangentInX",
                ParameterType = typeof(float),
                Position = 3,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "TangentInY",
                ParameterType = typeof(float),
                Position = 4,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "TangentOutX",
                ParameterType = typeof(float),
                Position = 5,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
            new()
            {
                Name = "TangentOutY",
                ParameterType = typeof(float),
                Position = 6,
                HasDefaultValue = false,
                DefaultValue = null,
                IsNullable = false
            },
        ];
    }
    /// <summary>
    /// Returns LinkDto type metadata bound to these options and owned by this context. It is built
    /// here only when the runtime-converter check produces none.
    /// </summary>
    private JsonTypeInfo<Quadavel.Packages.Vibe.Player.DomainModels.LinkDto> Create_LinkDto(JsonSerializerOptions options)
    {
        // When the check succeeds, its jsonTypeInfo is used as-is and only OriginatingResolver is
        // set below.
        if (!TryGetTypeInfoForRuntimeCustomConverter<Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>(options, out JsonTypeInfo<Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>? jsonTypeInfo))
        {
            // LinkDto is created through its parameterless constructor, and properties are then
            // assigned one by one. Its constructor-parameter metadata is therefore null, unlike
            // KeyframeDto's.
            var objectInfo = new JsonObjectInfoValues<Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>
            {
                ObjectCreator = static () => new Quadavel.Packages.Vibe.Player.DomainModels.LinkDto(),
                ObjectWithParameterizedConstructorCreator = null,
                PropertyMetadataInitializer = _ => LinkDtoPropInit(options),
                ConstructorParameterMetadataInitializer = null,
                ConstructorAttributeProviderFactory = static () => typeof(Quadavel.Packages.Vibe.Player.DomainModels.LinkDto).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, [], null),
                SerializeHandler = LinkDtoSerializeHandler,
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Quadavel.Packages.Vibe.Player.DomainModels.LinkDto>(options, objectInfo);
            // A null NumberHandling means LinkDto sets no override of its own.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        // Assigned on both paths so the returned metadata records this context as its source.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
}
