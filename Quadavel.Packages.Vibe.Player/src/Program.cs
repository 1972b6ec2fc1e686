using Quadavel.ImGuiOpenGL;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.CommandLine;
using Quadavel.Packages.Vibe.Player.Services;
using Silk.NET.Input;
using Silk.NET.Maths;
using Silk.NET.OpenGL;
using Silk.NET.Windowing;

namespace Quadavel.Packages.Vibe.Player;

/// <summary>The desktop start: the command line, then the window and the demo.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var result = PlayerCommandLine.Parse(args, PlayerCommandLine.Platforms.Desktop);
        // Help, version or errors are printed instead of starting.
        if (PlayerCommandLine.OutputFor(result, PlayerCommandLine.Platforms.Desktop) is { } output)
        {
            Console.WriteLine(output);
            return result.Errors.Count > 0 ? 1 : 0;
        }

        var options = result.Options;
        if (options.LogFile is { } logFile)
            RedirectConsole(logFile);
        if (options.DumpAssetsDir is { } dumpDir)
        {
            Console.WriteLine($"[Assets] Wrote {AssetSource.Dump(dumpDir)} asset(s) to '{dumpDir}'");
            return 0;
        }

        var config = ReadConfig();
        var store = OpenSettingsStore(config?.Metadata);
        if (options.ResetSettings)
            store.Reset();
        options = options.FallBackTo(store.Load() ?? new PlayerOptions());
        options = options with { Msaa = options.Msaa ?? (config?.Settings ?? new ConfigSettings()).MsaaSamples };
        if (!options.SkipLauncher)
        {
            // Quit or closing the launcher plays nothing.
            if (Launcher.Run(options, Title(config?.Metadata), store) is not { } chosen)
                return 0;
            options = chosen;
        }
        return Play(options, Title(config?.Metadata));
    }

    /// <summary>
    /// Opens the demo's window from the options and runs the demo in it until it ends or the
    /// window is closed.
    /// </summary>
    private static int Play(PlayerOptions options, string title)
    {
        var monitor = Silk.NET.Windowing.Monitor.GetMonitors(null).ElementAtOrDefault(options.Monitor ?? 0)
            ?? Silk.NET.Windowing.Monitor.GetMainMonitor(null);
        var fullscreen = options.Fullscreen ?? false;
        var size = options.Resolution is var (width, height) ? new Vector2D<int>(width, height)
            : fullscreen ? monitor.VideoMode.Resolution ?? DefaultSize : DefaultSize;
        using var window = Window.Create(WindowOptions.Default with
        {
            Title = title,
            Size = size,
            VSync = options.Vsync ?? true,
            Samples = options.Msaa,
            WindowState = fullscreen ? WindowState.Fullscreen : WindowState.Normal,
            VideoMode = fullscreen ? new VideoMode(size, monitor.VideoMode.RefreshRate) : VideoMode.Default,
        });
        window.Monitor = monitor;

        var demo = new Demo(options);
        ImGuiController? imGui = null;
        var shift = false;
        window.Load += () =>
        {
            var gl = GL.GetApi(window);
            var input = window.CreateInput();
            imGui = new ImGuiController(gl, window, input);
            demo.Initialize(gl, imGui.BeginFrame);
            Resized(window, demo, window.FramebufferSize);
            foreach (var keyboard in input.Keyboards)
            {
                keyboard.KeyDown += (_, key, _) =>
                {
                    shift |= key is Key.ShiftLeft or Key.ShiftRight;
                    Hotkey(window, demo, key, shift);
                    demo.KeyDown(key);
                };
                keyboard.KeyUp += (_, key, _) =>
                {
                    shift &= key is not (Key.ShiftLeft or Key.ShiftRight);
                    demo.KeyUp(key);
                };
            }
        };
        window.FramebufferResize += size => Resized(window, demo, size);
        window.Render += delta =>
        {
            imGui!.Update((float)delta);
            if (!demo.Tick())
                window.Close();
            imGui.Render();
        };
        window.Closing += () =>
        {
            demo.Dispose();
            imGui?.Dispose();
        };
        window.Run();
        return 0;
    }

    private static readonly Vector2D<int> DefaultSize = new(1280, 720);

    /// <summary>The content is letterboxed into the framebuffer, scaled as the window is.</summary>
    private static void Resized(IWindow window, Demo demo, Vector2D<int> framebuffer) =>
        demo.CanvasResized(framebuffer.X, framebuffer.Y, window.Size.X > 0 ? (float)framebuffer.X / window.Size.X : 1f);

    /// <summary>
    /// Space plays and pauses, Left and Right seek (farther with Shift), Home goes to the start,
    /// comma and period step one frame, Escape closes the window.
    /// </summary>
    private static void Hotkey(IWindow window, Demo demo, Key key, bool shift)
    {
        var step = shift ? PlayerTransportController.CoarseStep : PlayerTransportController.DefaultStep;
        switch (key)
        {
            case Key.Space: demo.TogglePlayPause(); break;
            case Key.Left: demo.Seek(-step); break;
            case Key.Right: demo.Seek(step); break;
            case Key.Home: demo.SeekToStart(); break;
            case Key.Comma: demo.StepFrame(-1); break;
            case Key.Period: demo.StepFrame(1); break;
            case Key.Escape: window.Close(); break;
        }
    }

    /// <summary>Sends the console output to a file, relative to the app data directory.</summary>
    private static void RedirectConsole(string logFile)
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), logFile);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        Console.SetOut(new StreamWriter(path) { AutoFlush = true });
    }

    /// <summary>
    /// The demo's config, or null without one (or without assets, or with incomplete ones, which the
    /// demo reports itself).
    /// </summary>
    private static ProjectConfig? ReadConfig()
    {
        try
        {
            return AssetPreloadOrchestrator.LoadConfigAsync(AssetSource.Open()).GetAwaiter().GetResult();
        }
        catch (Exception e) when (e is IOException or InvalidDataException)
        {
            return null;
        }
    }

    /// <summary>The config's title, or the demo's name where the config has none.</summary>
    private static string Title(ReleaseInfo? metadata) => NameOr(metadata?.Title);

    /// <summary>
    /// The launcher choices are stored per group and demo: the config's byline and title, or the
    /// demo's name where the config has none.
    /// </summary>
    private static LauncherSettingsStore OpenSettingsStore(ReleaseInfo? metadata) =>
        LauncherSettingsStore.For(NameOr(metadata?.Byline), Title(metadata));

    private static string NameOr(string? name) => string.IsNullOrWhiteSpace(name) ? PlayerBuildInfo.DemoName : name;
}
