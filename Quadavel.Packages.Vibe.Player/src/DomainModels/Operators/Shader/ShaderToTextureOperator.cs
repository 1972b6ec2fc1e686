/*
 * Renders a fullscreen quad with the program from the Shader input into an offscreen framebuffer
 * that has one or two color attachments. It then publishes runtime texture references on the fixed
 * "Texture" output and on a dynamic "Texture1" output, and triggers successors. Texture and
 * framebuffer ids are built from the instance's identity hash. Attachment size is resolved on each
 * pass. Textures are recreated when the size or the attachment count changes and deleted on detach
 * from the context last rendered with. Prewarm runs the same pass early without touching the
 * ports.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Shader;

/// <summary>
/// Renders a fullscreen pass with the given shader program into an offscreen FBO,
/// then triggers successors so they can read the produced texture.
/// The texture is reallocated when the requested size changes.
/// </summary>
public sealed class ShaderToTextureOperator : TriggerableOperator, IPrewarmable, IDynamicPortOwner
{
    private readonly ValuePort<ShaderRef?> _shaderIn;
    private readonly ValuePort<int> _width;
    private readonly ValuePort<int> _height;
    private readonly SwitchPort<RenderTargetSizeMode> _sizeMode;
    private readonly ValuePort<float> _scale;
    private readonly ValuePort<TextureRef?> _textureOut;
    private readonly string _textureId;
    private readonly string _textureIdPrefix;
    private readonly string _fboId;
    /// <summary>
    /// Maps a shader output location to its dynamic output port. Location 0 is served by the fixed
    /// Texture port instead.
    /// </summary>
    private readonly Dictionary<int, ValuePort<TextureRef?>> _dynamicTextureOutputs = new();
    private readonly Dictionary<Port, DynamicPortMetadata> _portMetadata = new();

    /// <summary>
    /// A cached width of 0 means no render targets are allocated, which OnDetachedFromPatch relies
    /// on to skip deletion.
    /// </summary>
    private int _cachedWidth = 0;
    private int _cachedHeight = 0;
    private IRenderContext? _usedContext;
    /// <summary>
    /// The number of attachments currently allocated. EnsureRenderTargets compares it with the
    /// count of a new pass.
    /// </summary>
    private int _activeAttachmentCount = 1;

    [Pure.DI.Dependency]
    public required ILogService Log { get; set; }

    [Pure.DI.Dependency]
    public required ITimeProvider Time { get; set; }

    public ShaderToTextureOperator() : base("Render", "Trigger") {
        _shaderIn = this.AddInValue<ShaderRef?>("Shader", null);
        _width = this.AddInValue("Width", 512);
        _height = this.AddInValue("Height", 512);
        _sizeMode = this.AddInSwitch<RenderTargetSizeMode>("SizeMode", RenderTargetSizeMode.MatchFrame);
        _scale = this.AddInValue("Scale", 1.0f);
        _textureOut = this.AddOutValue<TextureRef?>("Texture", null);

        // RuntimeHelpers.GetHashCode gives the identity hash regardless of overrides. For example,
        // 42 formats as "0000002a", which yields "stt_tex_0000002a".
        var instanceHash = RuntimeHelpers.GetHashCode(this).ToString("x8");
        _textureId = $"stt_tex_{instanceHash}";
        // The prefix equals the base id, so attachment 1 is named "<base id>_1".
        _textureIdPrefix = _textureId;
        _fboId     = $"stt_fbo_{instanceHash}";
    }

    int IPrewarmable.PrewarmOrder => 1;

    protected override void TriggerSuccessors() {
        var ctx = Owner?.RenderContext;
        var shader = _shaderIn.Value;
        var shaderId = shader?.ProgramId;
        // With no context or no compiled program, rendering is skipped but successors still run.
        // The outputs keep whatever they held before.
        if (ctx == null || shaderId == null) {
            base.TriggerSuccessors();
            return; // shader not compiled yet
        }

        var outputs = shader?.Outputs ?? [];
        SyncDynamicOutputs(outputs);
        // The pass runs before the texture references are published, so successors read freshly
        // rendered content.
        RenderPass(ctx, shaderId, GetAttachmentCount(outputs));
        _textureOut.Value = TextureRef.FromRuntime(_textureId);
        foreach (var (location, port) in _dynamicTextureOutputs) {
            port.Value = TextureRef.FromRuntime(GetTextureIdForAttachment(location));
        }
        base.TriggerSuccessors();
    }

    /// <summary>
    /// Compiles the shader pipeline (and creates the offscreen texture) by running
    /// one throwaway render pass, so the first trigger doesn't pay the cost.
    /// </summary>
    public void Prewarm(IRenderContext ctx) {
        var shader = _shaderIn.Value;
        if (shader?.ProgramId == null) {
            return;
        }

        // Unlike TriggerSuccessors, prewarming neither syncs dynamic ports nor sets output values.
        RenderPass(ctx, shader.ProgramId, GetAttachmentCount(shader.Outputs));
    }

    protected override void OnDetachedFromPatch(Patch patch) {
        var ctx = _usedContext;
        // Nothing was ever allocated, so there is nothing to delete.
        if (ctx is null || _cachedWidth == 0) return;
        DeleteRenderTargets(ctx, _activeAttachmentCount);
        _cachedWidth = 0;
        _cachedHeight = 0;
        _activeAttachmentCount = 1;
        _usedContext = null;
    }

    Port IDynamicPortOwner.AddDynamicValuePort(
        string name,
        PortDirection direction,
        Type valueType,
        int? displayOrder,
        Guid? id
    ) {
        // Only output ports may be added dynamically.
        if (direction != PortDirection.Out) {
            throw new InvalidOperationException("ShaderToTexture only supports dynamic output ports.");
        }

        var port = this.AddOutValue(name, valueType, id: id);
        if (displayOrder is { } order) {
            port.DisplayOrder = order;
        }
        _portMetadata[port] = new DynamicPortMetadata(PortSemantic.Texture);
        // Registers the port in the location map when its name and type fit the Texture<n>
        // pattern.
        TrackDynamic(port);
        return port;
    }

    Port IDynamicPortOwner.AddDynamicValuePort<T>(
        string name,
        PortDirection direction,
        T defaultValue,
        int? displayOrder,
        Guid? id
    ) {
        if (direction != PortDirection.Out) {
            throw new InvalidOperationException("ShaderToTexture only supports dynamic output ports.");
        }

        var port = this.AddOutValue(name, defaultValue, id: id);
        if (displayOrder is { } order) {
            port.DisplayOrder = order;
        }
        _portMetadata[port] = new DynamicPortMetadata(PortSemantic.Texture);
        TrackDynamic(port);
        return port;
    }

    Port IDynamicPortOwner.AddDynamicTriggerPort(
        string name,
        PortDirection direction,
        int? displayOrder,
        Guid? id
    ) {
        // Dynamic trigger ports are always rejected.
        throw new NotSupportedException("ShaderToTexture does not support dynamic trigger ports.");
    }

    private void SyncDynamicOutputs(IReadOnlyList<ShaderOutputRef> outputs) {
        // Only location 1 passes this filter. For example, outputs at locations 0, 1 and 3 yield
        // [1].
        var dynamicLocations = outputs
            .Select(output => output.Location)
            .Where(location => location is > 0 and <= 1)
            .Distinct()
            .OrderBy(location => location)
            .ToArray();

        // The keys are copied with ToArray because RemoveDynamicOutput mutates the dictionary
        // during the loop.
        foreach (var location in _dynamicTextureOutputs.Keys.Except(dynamicLocations).ToArray()) {
            RemoveDynamicOutput(location);
        }

        foreach (var location in dynamicLocations) {
            if (_dynamicTextureOutputs.ContainsKey(location)) {
                continue;
            }

            // The port is added through the interface so that TrackDynamic and the metadata entry
            // are set up as for any other dynamic port.
            var port = (ValuePort<TextureRef?>)((IDynamicPortOwner)this).AddDynamicValuePort(
                $"Texture{location}",
                PortDirection.Out,
                (TextureRef?)null
            );
            _dynamicTextureOutputs[location] = port;
        }
    }

    private void RemoveDynamicOutput(int location) {
        if (!_dynamicTextureOutputs.TryGetValue(location, out var port)) {
            return;
        }

        // The link count is taken before UnlinkAll so the log can report how many links were cut.
        var disconnectedCount = port.ReadLinks.Count;
        port.UnlinkAll();
        RemovePort(port);
        _dynamicTextureOutputs.Remove(location);
        _portMetadata.Remove(port);

        if (disconnectedCount > 0) {
            Log.LogInformation($"[ShaderToTexture] Removed Texture{location} and disconnected {disconnectedCount} link(s) after the shader output contract changed.");
        }
    }

    private void TrackDynamic(Port port) {
        if (port is not ValuePort<TextureRef?> texturePort || !port.Name.StartsWith("Texture", StringComparison.Ordinal)) {
            return;
        }

        // The name suffix is parsed as the location, so "Texture1" gives 1. A bare "Texture" or a
        // non-numeric suffix is not tracked.
        if (int.TryParse(port.Name.AsSpan("Texture".Length), out var location)) {
            _dynamicTextureOutputs.TryAdd(location, texturePort);
        }
    }

    private void RenderPass(IRenderContext ctx, string shaderId, int attachmentCount) {
        _usedContext = ctx;
        // One id per attachment. For example, a count of 2 gives the base id and "<base id>_1".
        var textureIds = Enumerable.Range(0, attachmentCount)
            .Select(GetTextureIdForAttachment)
            .ToArray();
        var (w, h) = RenderTargetSizing.Resolve(_sizeMode.Value, ctx.FrameResolution, _scale.Value, _width.Value, _height.Value);
        // EnsureRenderTargets must run before _activeAttachmentCount is updated, because it
        // compares against the previous count.
        EnsureRenderTargets(ctx, textureIds, w, h);
        _activeAttachmentCount = attachmentCount;

        using (ctx.WithFramebuffer(_fboId, textureIds, DepthMode.Keep)) {
            ctx.UploadMesh("fullscreen_quad_uv", Vertices, 4);
            ctx.DrawMesh("fullscreen_quad_uv", shaderId, CollectUniforms(ctx, w, h));
        }
    }

    private void EnsureRenderTargets(IRenderContext ctx, string[] textureIds, int w, int h) {
        // On a size change, the old set of attachments is deleted and every requested texture is
        // created at the new size.
        if (w != _cachedWidth || h != _cachedHeight) {
            DeleteRenderTargets(ctx, _activeAttachmentCount);
            textureIds.Apply(textureId => ctx.CreateTexture(textureId, w, h));
            _cachedWidth = w;
            _cachedHeight = h;

            return;
        }

        // At an unchanged size with a different count, attachments beyond the new count are
        // deleted and the requested ids are created again. For example, going from 2 to 1 deletes
        // "<base id>_1".
        if (_activeAttachmentCount != textureIds.Length) {
            for (var i = textureIds.Length; i < _activeAttachmentCount; i++) {
                ctx.DeleteTexture(GetTextureIdForAttachment(i));
            }
            textureIds.Apply(textureId => ctx.CreateTexture(textureId, w, h));
        }
    }

    // ---- Draw and cache helpers --------------------------------------------

    private Dictionary<string, object> CollectUniforms(IRenderContext ctx, int w, int h) {
        var u = new Dictionary<string, object> {
            ["u_time"] = (float)Time.Elapsed.TotalSeconds,
            ["u_resolution"] = new Vector2(w, h),
            ["u_modelMatrix"] = Matrix4x4.Identity,
        };
        // Uniforms from the context override the defaults above when a name matches.
        foreach (var (name, val) in ctx.CurrentUniforms) u[name] = val;
        return u;
    }

    private void DeleteRenderTargets(IRenderContext ctx, int attachmentCount) {
        for (var i = 0; i < attachmentCount; i++) {
            ctx.DeleteTexture(GetTextureIdForAttachment(i));
        }
    }

    // ---- Geometry ----------------------------------------------------------

    // Two triangles covering NDC [-1,1] x [-1,1] with per-vertex UV.
    // Format: x, y, u, v
    private static readonly float[] Vertices = [
        -1f, -1f,  0f, 0f,
         1f, -1f,  1f, 0f,
         1f,  1f,  1f, 1f,
        -1f, -1f,  0f, 0f,
         1f,  1f,  1f, 1f,
        -1f,  1f,  0f, 1f,
    ];

    /// <summary>
    /// Takes the highest non-negative location plus one and clamps it to 1..2. For example,
    /// locations [0, 3] give 4, which clamps to 2. No outputs, or only negative locations, give 0 +
    /// 1 = 1.
    /// </summary>
    private int GetAttachmentCount(IReadOnlyList<ShaderOutputRef> outputs)
        => Math.Clamp((outputs.Select(output => output.Location).Where(location => location >= 0).DefaultIfEmpty(0).Max()) + 1, 1, 2);

    /// <summary>
    /// Location 0 maps to the base id that the fixed Texture output uses.
    /// </summary>
    private string GetTextureIdForAttachment(int location)
        => location == 0 ? _textureId : $"{_textureIdPrefix}_{location}";
}
