/*
 * Draws a quad covering the whole viewport into the owner's render context each time the operator
 * is triggered, then passes the trigger on so later operators draw over it. If the Texture port
 * holds a value, the texture is sampled across the quad. Otherwise the quad is filled with the
 * RGBA color from the four float ports.
 */
using System.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Meshes;

/// <summary>
/// Draws a fullscreen quad filled with a solid color or a texture.
/// Use as a background renderer triggered by the frame driver.
/// </summary>
public sealed class FullscreenRectangleOperator : TriggerableOperator {
    /// <summary>
    /// Color channels for the solid fill; they are read only when Texture is null.
    /// </summary>
    private readonly ValuePort<float> _r;
    private readonly ValuePort<float> _g;
    private readonly ValuePort<float> _b;
    private readonly ValuePort<float> _a;
    private readonly ValuePort<TextureRef?> _texture;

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

    public FullscreenRectangleOperator() : base("Render", "Trigger") {
        // All four channels default to 1, so an unconfigured operator fills the screen with opaque
        // white.
        _r = this.AddInValue("R", 1.0f);
        _g = this.AddInValue("G", 1.0f);
        _b = this.AddInValue("B", 1.0f);
        _a = this.AddInValue("A", 1.0f);
        _texture = this.AddInValue<TextureRef?>("Texture", null);
    }

    /// <summary>
    /// The quad is drawn before the base call so that successors render on top of it as a
    /// background.
    /// </summary>
    protected override void TriggerSuccessors() {
        DrawQuad();
        base.TriggerSuccessors();
    }

    private void DrawQuad() {
        var ctx = Owner?.RenderContext;
        // Without a render context nothing is drawn, but the base call in TriggerSuccessors still
        // forwards the trigger.
        if (ctx is null) return;

        var tex = _texture.Value;

        // The mesh is uploaded on every trigger under the name "fullscreen_quad_uv".
        // ShaderToTextureOperator uploads identical vertex data under the same name. The 4 matches
        // the four floats (x, y, u, v) per vertex in Vertices.
        ctx.UploadMesh("fullscreen_quad_uv", Vertices, 4);

        if (tex is not null) {
            // The texture goes to unit 0, which the u_tex = 0 uniform below points the sampler at.
            ctx.BindTextureUnit(tex.BindingKey, 0);
            ctx.UseShader(
                "fullscreen_texture",
                "in vec2 a_position;\nin vec2 a_texCoord;\nuniform mat4 u_viewMatrix;\nuniform mat4 u_projMatrix;\nout vec2 v_texCoord;\nvoid main() {\n    v_texCoord = a_texCoord;\n    // Z = 0.9999 pushes the quad to near-far-plane depth so geometry drawn afterwards\n    // (with DepthFunc.Less) always appears in front of it regardless of depth test state.\n    gl_Position = vec4(a_position, 0.9999, 1.0);\n}",
                "precision mediump float;\nout vec4 fragColor;\nuniform sampler2D u_tex;\nin vec2 v_texCoord;\nvoid main() {\n    fragColor = texture(u_tex, v_texCoord);\n}"
            );
            // The vertex shader writes a_position straight to gl_Position, so these identity
            // matrices do not move the quad.
            ctx.DrawMesh("fullscreen_quad_uv", "fullscreen_texture", new Dictionary<string, object> {
                ["u_tex"] = 0,
                ["u_modelMatrix"] = Matrix4x4.Identity,
                ["u_viewMatrix"] = Matrix4x4.Identity,
                ["u_projMatrix"] = Matrix4x4.Identity,
            });
        } else {
            ctx.UseShader(
                "fullscreen_solid",
                "in vec2 a_position;\nin vec2 a_texCoord;\nuniform mat4 u_viewMatrix;\nuniform mat4 u_projMatrix;\nout vec2 v_texCoord;\nvoid main() {\n    v_texCoord = a_texCoord;\n    // Z = 0.9999 pushes the quad to near-far-plane depth so geometry drawn afterwards\n    // (with DepthFunc.Less) always appears in front of it regardless of depth test state.\n    gl_Position = vec4(a_position, 0.9999, 1.0);\n}",
                "precision mediump float;\nout vec4 fragColor;\nuniform vec4 u_color;\nvoid main() {\n    fragColor = u_color;\n}"
            );
            // The port values are packed into u_color in R, G, B, A order. For example, R=0, G=0,
            // B=0, A=1 yields opaque black.
            ctx.DrawMesh("fullscreen_quad_uv", "fullscreen_solid", new Dictionary<string, object> {
                ["u_color"] = new Vector4(_r.Value, _g.Value, _b.Value, _a.Value),
                ["u_modelMatrix"] = Matrix4x4.Identity,
                ["u_viewMatrix"] = Matrix4x4.Identity,
                ["u_projMatrix"] = Matrix4x4.Identity,
            });
        }
    }
}
