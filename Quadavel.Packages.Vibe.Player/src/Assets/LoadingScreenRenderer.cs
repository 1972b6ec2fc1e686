/*
 * Draws the bundled loading screen from a LoadingProgress: clears the window, then one unit quad
 * and one small shader draw a thin bar twice, first as a full-width track, then as a fill scaled
 * by the current value.
 */
using System.Collections.Generic;
using System.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Player.Assets;

//  Bundled loading screen: base gray #141414, bar #404040, fill #4DB3FF.
internal static class LoadingScreenRenderer
{
    //  Unit quad spanning x in [0,1], y in [0,1]; the shader scales it into
    //  clip space.
    private static readonly float[] s_barVerts =
    {
        0f, 0f,  1f, 0f,  1f, 1f,
        0f, 0f,  1f, 1f,  0f, 1f
    };

    internal static void Render(IRenderContext ctx, LoadingProgress progress, int width, int height)
    {
        ctx.SetScissor(null, null, null, null);
        ctx.SetViewport(0, 0, width, height);
        ctx.Clear(new Vector4(0.08f, 0.08f, 0.08f, 1f));

        ctx.UploadMesh("__ls_bar", s_barVerts, 2);
        // The vertex shader maps the quad to x from -0.9 to -0.9 + 1.8 × progress and y from
        // -0.965 to -0.935, so a full bar spans the middle 90% of the width just above the bottom
        // edge; at progress 0.5 the fill ends at x = 0.
        ctx.UseShader("__ls_bar_sh",
            vertexSource: """
                in vec2 a_position;
                uniform float u_progress;
                void main() {
                    float x = -0.9 + a_position.x * u_progress * 1.8;
                    float y = -0.965 + a_position.y * 0.03;
                    gl_Position = vec4(x, y, 0.0, 1.0);
                }
                """,
            fragmentSource: """
                precision mediump float;
                uniform vec4 u_color;
                out vec4 fragColor;
                void main() {
                    fragColor = u_color;
                }
                """);

        ctx.DrawMesh("__ls_bar", "__ls_bar_sh", new Dictionary<string, object>
        {
            ["u_color"]    = new Vector4(0.25f, 0.25f, 0.25f, 1f),
            ["u_progress"] = 1f
        });

        // Reading Value also raises the stored monotonic value, and a value of 0 skips the fill
        // draw.
        float value = progress.Value;

        if (value > 0f)
        {
            ctx.DrawMesh("__ls_bar", "__ls_bar_sh", new Dictionary<string, object>
            {
                ["u_color"]    = new Vector4(0.30f, 0.70f, 1f, 1f),
                ["u_progress"] = value
            });
        }
    }
}
