/*
 * Abstracts a frame-based renderer: per-frame begin and end, resources named by caller-chosen
 * string ids, framebuffer targets, state stacks and an ImGui pass. Ids tie the calls together, so
 * a mesh uploaded under one id is later drawn by passing that id along with a shader id and
 * uniforms.
 */
using System.Numerics;
using Quadavel;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>
/// What patches, operators and loaders draw through: meshes, shaders, textures, framebuffers and
/// the state stacks. <see cref="SilkNetRenderContext"/> implements it on OpenGL.
/// </summary>
public interface IRenderContext
{
    Vector2 FrameResolution { get; set; }
    float Time { get; set; }
    IReadOnlyDictionary<string, object> CurrentUniforms { get; }

    void BeginFrame();
    void EndFrame();
    void Clear(Vector4 color);
    void SetViewport(int x, int y, int width, int height);
    void SetViewport(int width, int height);
    void SetScissor(int? x, int? y, int? width, int? height);

    void UploadMesh(string id, float[] vertices, int stride);
    void UpdateMesh(string id, float[] vertices);
    void DrawMesh(string meshId, string shaderId, IReadOnlyDictionary<string, object> uniforms);

    /// <summary>Compiles the shader once per id; <paramref name="onCompiled"/> gets null or the error.</summary>
    string? UseShader(string id, string vertexSource, string fragmentSource, Action<string?>? onCompiled = null);
    void DeleteShader(string id);

    void CreateTexture(string id, int width, int height, RenderTargetFormat format = RenderTargetFormat.Rgba8);
    void DeleteTexture(string id);
    /// <summary>
    /// Pixels are RGBA bytes covering width by height, and onUploaded is handed a uint once the
    /// upload is done.
    /// </summary>
    void UploadTexture(string id, byte[] rgbaPixels, int width, int height, Action<uint>? onUploaded = null);
    bool TryGetTextureSize(string id, out int width, out int height);
    void SetTextureParameters(string id, TextureFilter filter, TextureWrap wrap);
    void BindTextureUnit(string textureId, int unit);

    /// <summary>
    /// Both overloads default depthMode to Keep; the second overload binds several textures to one
    /// framebuffer.
    /// </summary>
    void BindFramebuffer(string fboId, string textureId, DepthMode depthMode = DepthMode.Keep);
    void BindFramebuffer(string fboId, IReadOnlyList<string> textureIds, DepthMode depthMode = DepthMode.Keep);
    void UnbindFramebuffer();

    /// <summary>
    /// Blend mode, depth test and uniforms are set by pushing onto a stack and restored by the
    /// matching Pop call.
    /// </summary>
    void PushBlendMode(BlendMode mode);
    void PopBlendMode();
    void PushDepthTest(bool enabled);
    void PopDepthTest();
    void PushUniforms(IReadOnlyDictionary<string, object> uniforms);
    void PopUniforms();
    void PopTransform();
    void PopTransform2D();
    void PopProjection();
    void PopView();
    void PopShader();
    void PopDepthMask();
    void PopColorMask();

    void ImGuiBegin();
    void ImGuiEnd();
    /// <summary>
    /// The added font arrives through onAdded as an ImFontPtr rather than being returned.
    /// </summary>
    void AddImGuiFont(byte[] ttfBytes, float size, Action<ImFontPtr> onAdded);
    RenderContextStats GetStats();
}
