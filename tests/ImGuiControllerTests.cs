/*
 * Drives the ImGui controller against a real Silk.NET window and OpenGL context, so these tests
 * need a display. Each test builds its own controller and runs one frame through Update, ImGui
 * calls and Render. It then checks the GPU side: the font atlas texture and a pixel read back from
 * the framebuffer, or the vertex count of a draw list.
 */
using Quadavel.Common.Numerics;
using Quadavel.ImGuiOpenGL;
using Silk.NET.Input;
using Silk.NET.Maths;
using Silk.NET.OpenGL;
using Silk.NET.Windowing;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

public sealed class ImGuiControllerTests : IDisposable
{
    private readonly IWindow _window;
    private readonly IInputContext _input;
    private readonly GL _gl;

    public ImGuiControllerTests()
    {
        // A 320 by 240 window without vsync; Initialize creates the GL context that GL.GetApi then
        // binds to.
        _window = Window.Create(WindowOptions.Default with { Size = new Vector2D<int>(320, 240), VSync = false });
        _window.Initialize();
        _input = _window.CreateInput();
        _gl = GL.GetApi(_window);
    }

    public void Dispose()
    {
        _input.Dispose();
        _window.Dispose();
    }

    /// <summary>One frame: a window with a button at (10,10), drawn over black.</summary>
    private static bool Frame(ImGuiController controller, GL gl)
    {
        // Update starts the ImGui frame with a sixtieth-of-a-second step, so it must come before
        // any widget call; Render then draws over the freshly cleared framebuffer.
        controller.Update(1 / 60f);
        ImGui.SetNextWindowPos(new Vec2(10, 10));
        ImGui.Begin("Panel");
        bool clicked = ImGui.Button("Go");
        ImGui.End();
        gl.ClearColor(0, 0, 0, 1);
        gl.Clear(ClearBufferMask.ColorBufferBit);
        controller.Render();
        return clicked;
    }

    [Fact]
    public void A_frame_draws_the_window_and_uploads_the_font_atlas()
    {
        using var controller = new ImGuiController(_gl, _window, _input);
        Frame(controller, _gl);

        ImTextureDataPtr atlas = ImGui.GetPlatformIO().Textures[0];
        Assert.Equal(ImTextureStatus.Ok, atlas.Status);
        // A nonzero texture id shows the atlas was uploaded during the first Render.
        Assert.NotEqual(0u, atlas.TexID);
        // A point in the title bar, 15 rows from the top of 240, is no longer the black it was cleared to.
        byte[] pixel = new byte[4];
        _gl.ReadPixels(20, 225, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, pixel.AsSpan());
        Assert.NotEqual(0, pixel[0] + pixel[1] + pixel[2]);
    }

    [Fact]
    public void AddText_draws_the_text_before_the_tail_it_is_given()
    {
        using var controller = new ImGuiController(_gl, _window, _input);
        controller.Update(1 / 60f);
        ImDrawListPtr list = ImGui.GetForegroundDrawList();
        int before = list.VtxBuffer.Size;

        // The font is passed as default and the last string marks where drawing stops, so only the
        // characters before it produce vertices.
        list.AddText(default, 13, new Vec2(0, 0), 0xFFFFFFFF, "abc", "c");

        // One box of four vertices for each of "a" and "b".
        Assert.Equal(before + 8, list.VtxBuffer.Size);
        controller.Render();
    }
}
