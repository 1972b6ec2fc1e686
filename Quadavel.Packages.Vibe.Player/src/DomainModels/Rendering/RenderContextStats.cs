/*
 * Holds per-frame render counters and scoped helpers that pair an IRenderContext begin, push or
 * bind call with its matching end, pop or unbind. Each With* method makes the opening call at once
 * and returns a ref struct whose Dispose makes the closing call, so a using block restores the
 * context's state. Nested using blocks close innermost first.
 */
using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

public record RenderContextStats(int Meshes, int Shaders, int Textures, int Fbos, int DrawCalls, int Triangles, int UniformUploads, int CulledDraws);

public static class RenderContextExtensions
{
    public static ImGuiScope WithImGui(this IRenderContext ctxt) => new(ctxt);

    public static RenderStackScope WithUniforms(this IRenderContext ctxt, IReadOnlyDictionary<string, object> uniforms)
    {
        ctxt.PushUniforms(uniforms);
        // The tag chooses which closing call Dispose makes, so it must match the push above.
        return new(ctxt, RenderStack.Uniforms);
    }

    public static RenderStackScope WithFramebuffer(this IRenderContext ctxt, string id, IReadOnlyList<string> textureIds, DepthMode depthMode)
    {
        ctxt.BindFramebuffer(id, textureIds, depthMode);
        // Framebuffer closes with UnbindFramebuffer rather than a pop.
        return new(ctxt, RenderStack.Framebuffer);
    }
}

public readonly ref struct ImGuiScope
{
    private readonly IRenderContext _ctxt;

    public ImGuiScope(IRenderContext ctxt)
    {
        _ctxt = ctxt;
        _ctxt.ImGuiBegin();
    }

    public void Dispose() => _ctxt.ImGuiEnd();
}
/// <summary>
/// Being a ref struct, it cannot be boxed or stored on the heap, so it lives only in the calling
/// method.
/// </summary>
public readonly ref struct RenderStackScope
{
    private readonly IRenderContext _ctxt;
    private readonly RenderStack _stack;

    internal RenderStackScope(IRenderContext ctxt, RenderStack stack)
    {
        _ctxt = ctxt;
        _stack = stack;
    }

    public void Dispose()
    {
        // A tag with no case here makes Dispose do nothing.
        switch (_stack)
        {
            case RenderStack.Transform: _ctxt.PopTransform(); break;
            case RenderStack.Transform2D: _ctxt.PopTransform2D(); break;
            case RenderStack.Projection: _ctxt.PopProjection(); break;
            case RenderStack.View: _ctxt.PopView(); break;
            case RenderStack.Shader: _ctxt.PopShader(); break;
            case RenderStack.Uniforms: _ctxt.PopUniforms(); break;
            case RenderStack.BlendMode: _ctxt.PopBlendMode(); break;
            case RenderStack.DepthMask: _ctxt.PopDepthMask(); break;
            case RenderStack.ColorMask: _ctxt.PopColorMask(); break;
            case RenderStack.DepthTest: _ctxt.PopDepthTest(); break;
            case RenderStack.Framebuffer: _ctxt.UnbindFramebuffer(); break;
        }
    }
}
