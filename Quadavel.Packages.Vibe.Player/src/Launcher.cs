using Quadavel.Common.Numerics;
using Quadavel.ImGuiOpenGL;
using Quadavel.Meta;
using Quadavel.Packages.Vibe.Player.CommandLine;
using Silk.NET.Input;
using Silk.NET.Maths;
using Silk.NET.OpenGL;
using Silk.NET.Windowing;

namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// The small window shown before the demo, where the display options are chosen: fullscreen, the
/// resolution (from the modes of the monitor the launcher sits on), vsync and MSAA. Start stores
/// the choices and hands them to the start; Quit or closing the window plays nothing.
/// </summary>
public sealed class Launcher : IDisposable
{
    private static readonly int[] MsaaChoices = [0, 2, 4, 8];

    private readonly PlayerOptions _options;
    private readonly LauncherSettingsStore _store;
    private readonly IWindow _window;
    private readonly IInputContext _input;
    private readonly GL _gl;
    private readonly ImGuiController _controller;
    private readonly string _title;
    private readonly int _monitorIndex;
    private readonly (int Width, int Height)[] _modes;

    private bool _fullscreen;
    private (int Width, int Height) _resolution;
    private int? _monitor;
    private bool _vsync;
    private int _msaa;

    /// <summary>The options Start chose, or null while the launcher is open or after Quit.</summary>
    public PlayerOptions? Chosen { get; private set; }

    /// <summary>The widgets of the last frame, when UI snapshots were asked for.</summary>
    public UiFrameSnapshot? UiSnapshot => _controller.UiSnapshot;

    /// <summary>Opens the launcher window, pre-filled from the merged options.</summary>
    public Launcher(PlayerOptions options, string title, LauncherSettingsStore store, bool uiSnapshots = false)
    {
        _options = options;
        _store = store;
        _title = title;
        _window = Window.Create(WindowOptions.Default with { Title = title, Size = new Vector2D<int>(420, 220), WindowBorder = WindowBorder.Fixed });
        _window.Initialize();
        _input = _window.CreateInput();
        _gl = GL.GetApi(_window);
        _controller = new ImGuiController(_gl, _window, _input, uiSnapshots);

        var monitor = _window.Monitor ?? Silk.NET.Windowing.Monitor.GetMainMonitor(_window);
        _monitorIndex = monitor.Index;
        _modes = monitor.GetAllVideoModes().Select(m => m.Resolution).OfType<Vector2D<int>>()
            .Select(r => (r.X, r.Y)).Distinct().OrderByDescending(r => r.X * r.Y).ToArray();
        _fullscreen = options.Fullscreen ?? false;
        _resolution = options.Resolution ?? (monitor.VideoMode.Resolution is { } current ? (current.X, current.Y) : (1280, 720));
        _monitor = options.Monitor;
        _vsync = options.Vsync ?? true;
        _msaa = options.Msaa ?? 0;
    }

    /// <summary>Shows the launcher until Start, Quit or close; returns the chosen options, or null.</summary>
    public static PlayerOptions? Run(PlayerOptions options, string title, LauncherSettingsStore store)
    {
        using var launcher = new Launcher(options, title, store);
        while (launcher.Frame())
        {
        }
        return launcher.Chosen;
    }

    /// <summary>Handles the window's events and draws one frame; false once the launcher is done.</summary>
    public bool Frame()
    {
        _window.DoEvents();
        if (_window.IsClosing)
            return false;
        _controller.Update(1f / 60f);
        Draw();
        _gl.ClearColor(0.08f, 0.08f, 0.08f, 1f);
        _gl.Clear(ClearBufferMask.ColorBufferBit);
        _controller.Render();
        _window.GLContext!.SwapBuffers();
        return Chosen is null && !_window.IsClosing;
    }

    private void Draw()
    {
        ImGui.SetNextWindowPos(Vec2.Zero);
        ImGui.SetNextWindowSize(new Vec2(_window.Size.X, _window.Size.Y));
        ImGui.Begin(_title);
        ImGui.Checkbox("Fullscreen", ref _fullscreen);
        if (ImGui.BeginCombo("Resolution", $"{_resolution.Width}x{_resolution.Height}"))
        {
            foreach (var mode in _modes)
            {
                // The resolution belongs to the monitor the launcher sits on, which the demo then opens on.
                if (ImGui.Selectable($"{mode.Width}x{mode.Height}", mode == _resolution))
                    (_resolution, _monitor) = (mode, _monitorIndex);
            }
            ImGui.EndCombo();
        }
        ImGui.Checkbox("VSync", ref _vsync);
        if (ImGui.BeginCombo("MSAA", MsaaLabel(_msaa)))
        {
            foreach (var samples in MsaaChoices)
            {
                if (ImGui.Selectable(MsaaLabel(samples), samples == _msaa))
                    _msaa = samples;
            }
            ImGui.EndCombo();
        }
        if (ImGui.Button("Start"))
        {
            Chosen = _options with { Fullscreen = _fullscreen, Resolution = _resolution, Monitor = _monitor, Vsync = _vsync, Msaa = _msaa };
            _store.Save(Chosen);
        }
        ImGui.SameLine();
        if (ImGui.Button("Quit"))
            _window.Close();
        ImGui.End();
    }

    private static string MsaaLabel(int samples) => samples == 0 ? "Off" : $"{samples}x";

    public void Dispose()
    {
        _controller.Dispose();
        _input.Dispose();
        _window.Dispose();
    }
}
