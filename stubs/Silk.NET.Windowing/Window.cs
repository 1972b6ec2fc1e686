// Stand-in for Silk.NET.Windowing (not served here): the window, view, options and monitor members the
// project calls, doing the work on Debian's libglfw3 (3.3). Every window gets a GL 3.3 core context,
// reached through Silk.NET.Core's IGLContext so GL.GetApi takes the window or its GLContext.
using System.Diagnostics;
using System.Runtime.InteropServices;
using Silk.NET.Core;
using Silk.NET.Core.Contexts;
using Silk.NET.Core.Loader;
using Silk.NET.GLFW;
using Silk.NET.Maths;

namespace Silk.NET.Windowing;

/// <summary>
/// Has no Maximized member, unlike Silk.NET's WindowState, which also offers Maximized; GlfwWindow
/// handles only these three states.
/// </summary>
public enum WindowState { Normal, Minimized, Fullscreen }

public enum WindowBorder { Resizable, Fixed, Hidden }

/// <summary>
/// A display mode; a null part means the monitor's current one.
/// </summary>
public readonly record struct VideoMode(Vector2D<int>? Resolution = null, int? RefreshRate = null)
{
    public static VideoMode Default => default;
}

/// <summary>
/// What a window is created with; start from <see cref="Default"/> and change parts with <c>with</c>.
/// </summary>
public struct WindowOptions
{
    /// <summary>
    /// WindowOptions carries only these members, unlike Silk.NET's, which also holds the graphics
    /// API and the frame and update rates; none of those can be chosen here.
    /// </summary>
    public Vector2D<int> Position { get; set; }
    public Vector2D<int> Size { get; set; }
    public string Title { get; set; }
    public bool IsVisible { get; set; }
    public WindowState WindowState { get; set; }
    public WindowBorder WindowBorder { get; set; }
    public bool TopMost { get; set; }
    public bool VSync { get; set; }
    /// <summary>
    /// Multisample count of the default framebuffer; null means none.
    /// </summary>
    public int? Samples { get; set; }
    /// <summary>
    /// The resolution and refresh rate used in fullscreen.
    /// </summary>
    public VideoMode VideoMode { get; set; }
    public IGLContext? SharedContext { get; set; }

    public static WindowOptions Default => new()
    {
        Position = new(50, 50), Size = new(1280, 720), Title = "Window",
        IsVisible = true, VSync = true
    };
}

public interface IView : IGLContextSource, INativeWindowSource, IDisposable
{
    event Action? Load;
    event Action<double>? Render;
    event Action<Vector2D<int>>? Resize;
    event Action<Vector2D<int>>? FramebufferResize;
    event Action? Closing;
    event Action<bool>? FocusChanged;
    Vector2D<int> Size { get; }
    Vector2D<int> FramebufferSize { get; }
    bool IsClosing { get; }
    /// <summary>
    /// Creates the native window and its context (made current), then raises Load.
    /// </summary>
    void Initialize();
    /// <summary>
    /// Initializes, then loops events, Render and a swap until closing; raises Closing last.
    /// </summary>
    void Run();
    void DoEvents();
    void Close();
    void Focus();
}

public interface IWindow : IView
{
    Vector2D<int> Position { get; set; }
    new Vector2D<int> Size { get; set; }
    string Title { get; set; }
    bool IsVisible { get; set; }
    WindowState WindowState { get; set; }
    /// <summary>
    /// The monitor the window is fullscreen on, or else the one holding its centre. Setting it moves
    /// the window there.
    /// </summary>
    IMonitor? Monitor { get; set; }
    void SetWindowIcon(ref RawImage icon);
}

public interface IMonitor
{
    int Index { get; }
    Rectangle<int> Bounds { get; }
    VideoMode VideoMode { get; }
    IEnumerable<VideoMode> GetAllVideoModes();
}

public static class Window
{
    public static IWindow Create(WindowOptions options) => new GlfwWindow(options);
}

public static unsafe class Monitor
{
    /// <summary>
    /// The connected monitors, the main one first.
    /// </summary>
    public static IEnumerable<IMonitor> GetMonitors(IView? view)
    {
        GlfwNative.EnsureInit();
        nint* monitors = GlfwNative.glfwGetMonitors(out int count);
        var list = new List<IMonitor>(count);
        for (int i = 0; i < count; i++)
            list.Add(new GlfwMonitor(monitors[i], i));
        return list;
    }

    public static IMonitor GetMainMonitor(IView? view) => GetMonitors(view).First();
}

internal sealed unsafe record GlfwMonitor(nint Handle, int Index) : IMonitor
{
    public Rectangle<int> Bounds
    {
        get
        {
            GlfwNative.glfwGetMonitorPos(Handle, out int x, out int y);
            var mode = GlfwNative.glfwGetVideoMode(Handle);
            return new(x, y, mode->Width, mode->Height);
        }
    }

    public VideoMode VideoMode => ToVideoMode(*GlfwNative.glfwGetVideoMode(Handle));

    public IEnumerable<VideoMode> GetAllVideoModes()
    {
        var modes = GlfwNative.glfwGetVideoModes(Handle, out int count);
        var list = new List<VideoMode>(count);
        for (int i = 0; i < count; i++)
            list.Add(ToVideoMode(modes[i]));
        return list;
    }

    private static VideoMode ToVideoMode(GlfwNative.VidMode m) => new(new Vector2D<int>(m.Width, m.Height), m.RefreshRate);
}

internal sealed class GlfwContext(GlfwWindow window) : IGLContext
{
    public nint Handle => window.Handle;
    public IGLContextSource? Source => window;
    public bool IsCurrent => GlfwNative.glfwGetCurrentContext() == window.Handle;
    public void MakeCurrent() => GlfwNative.glfwMakeContextCurrent(window.Handle);
    public void SwapBuffers() => GlfwNative.glfwSwapBuffers(window.Handle);
    public void SwapInterval(int interval) => GlfwNative.glfwSwapInterval(interval);

    public void Clear()
    {
        if (IsCurrent)
            GlfwNative.glfwMakeContextCurrent(0);
    }

    /// <summary>
    /// Needs this context current, as GLFW does.
    /// </summary>
    public nint GetProcAddress(string proc, int? slot = null)
        => TryGetProcAddress(proc, out nint address, slot) ? address : throw new SymbolLoadingException(proc);

    public bool TryGetProcAddress(string proc, out nint address, int? slot = null)
        => (address = GlfwNative.glfwGetProcAddress(proc)) != 0;

    /// <summary>
    /// The context lives as long as its window.
    /// </summary>
    public void Dispose() { }
}

internal sealed unsafe class GlfwWindow(WindowOptions options) : IWindow
{
    // GLFW calls back with the native handle; this finds the window it belongs to.
    private static readonly Dictionary<nint, GlfwWindow> _windows = new();

    private WindowOptions _options = options;
    private GlfwContext? _context;
    private IMonitor? _monitor;
    private Vector2D<int> _windowedPos, _windowedSize;

    public event Action? Load;
    public event Action<double>? Render;
    public event Action<Vector2D<int>>? Resize;
    public event Action<Vector2D<int>>? FramebufferResize;
    public event Action? Closing;
    public event Action<bool>? FocusChanged;

    // Raw input for the input stand-in: key (GLFW code, scancode, action), character, cursor, button
    // (button, action) and scroll.
    internal event Action<int, int, int>? KeyInput;
    internal event Action<uint>? CharInput;
    internal event Action<double, double>? CursorInput;
    internal event Action<int, int>? ButtonInput;
    internal event Action<double, double>? ScrollInput;

    public nint Handle { get; private set; }

    public IGLContext? GLContext => _context;

    /// <summary>
    /// No Win32 or other native handle is offered here.
    /// </summary>
    public INativeWindow? Native => null;

    private nint Live => Handle != 0 ? Handle : throw new InvalidOperationException("The window is not initialized.");

    public void Initialize()
    {
        if (Handle != 0)
            return;
        GlfwNative.EnsureInit();
        // These context hints are fixed whatever the options say, unlike Silk.NET, which takes the
        // API and its version from WindowOptions.API.
        GlfwNative.glfwWindowHint(GlfwNative.ContextVersionMajor, 3);
        GlfwNative.glfwWindowHint(GlfwNative.ContextVersionMinor, 3);
        GlfwNative.glfwWindowHint(GlfwNative.Profile, GlfwNative.CoreProfile);
        GlfwNative.glfwWindowHint(GlfwNative.ForwardCompat, 1);
        GlfwNative.glfwWindowHint(GlfwNative.Visible, 0);
        GlfwNative.glfwWindowHint(GlfwNative.Decorated, _options.WindowBorder != WindowBorder.Hidden ? 1 : 0);
        GlfwNative.glfwWindowHint(GlfwNative.Resizable, _options.WindowBorder == WindowBorder.Resizable ? 1 : 0);
        GlfwNative.glfwWindowHint(GlfwNative.Floating, _options.TopMost ? 1 : 0);
        GlfwNative.glfwWindowHint(GlfwNative.Samples, _options.Samples ?? 0);
        Handle = GlfwNative.glfwCreateWindow(_options.Size.X, _options.Size.Y, _options.Title ?? "",
            0, _options.SharedContext?.Handle ?? 0);
        if (Handle == 0)
            throw new PlatformException("GLFW could not create the window: " + GlfwNative.LastError());
        _windows[Handle] = this;
        GlfwNative.glfwSetWindowSizeCallback(Handle, &OnSize);
        GlfwNative.glfwSetFramebufferSizeCallback(Handle, &OnFramebufferSize);
        GlfwNative.glfwSetWindowFocusCallback(Handle, &OnFocus);
        GlfwNative.glfwSetKeyCallback(Handle, &OnKey);
        GlfwNative.glfwSetCharCallback(Handle, &OnChar);
        GlfwNative.glfwSetCursorPosCallback(Handle, &OnCursor);
        GlfwNative.glfwSetMouseButtonCallback(Handle, &OnButton);
        GlfwNative.glfwSetScrollCallback(Handle, &OnScroll);

        _context = new GlfwContext(this);
        _context.MakeCurrent();
        VSync = _options.VSync;
        Position = _options.Position;
        if (_monitor is { } monitor)
            Monitor = monitor;
        WindowState = _options.WindowState;
        IsVisible = _options.IsVisible;
        Load?.Invoke();
    }

    /// <summary>
    /// Each pass raises Render only, with no Update event and no cap on frame or update rate.
    /// Silk.NET's views, by contrast, also raise Update and honour FramesPerSecond and
    /// UpdatesPerSecond.
    /// </summary>
    public void Run()
    {
        Initialize();
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!IsClosing)
        {
            DoEvents();
            if (IsClosing)
                break;
            double now = clock.Elapsed.TotalSeconds, delta = now - last;
            last = now;
            _context!.MakeCurrent();
            Render?.Invoke(delta);
            _context.SwapBuffers();
        }
        Closing?.Invoke();
    }

    public void DoEvents() => GlfwNative.glfwPollEvents();

    public bool IsClosing => GlfwNative.glfwWindowShouldClose(Live) != 0;

    public void Close() => GlfwNative.glfwSetWindowShouldClose(Live, 1);

    public void Focus() => GlfwNative.glfwFocusWindow(Live);

    public Vector2D<int> Position
    {
        get
        {
            GlfwNative.glfwGetWindowPos(Live, out int x, out int y);
            return new(x, y);
        }
        set => GlfwNative.glfwSetWindowPos(Live, value.X, value.Y);
    }

    public Vector2D<int> Size
    {
        get
        {
            GlfwNative.glfwGetWindowSize(Live, out int w, out int h);
            return new(w, h);
        }
        set => GlfwNative.glfwSetWindowSize(Live, value.X, value.Y);
    }

    public Vector2D<int> FramebufferSize
    {
        get
        {
            GlfwNative.glfwGetFramebufferSize(Live, out int w, out int h);
            return new(w, h);
        }
    }

    public string Title
    {
        get => _options.Title;
        set
        {
            _options.Title = value;
            if (Handle != 0)
                GlfwNative.glfwSetWindowTitle(Handle, value);
        }
    }

    public bool IsVisible
    {
        get => GlfwNative.glfwGetWindowAttrib(Live, GlfwNative.Visible) != 0;
        set
        {
            if (value)
                GlfwNative.glfwShowWindow(Live);
            else
                GlfwNative.glfwHideWindow(Live);
        }
    }

    /// <summary>
    /// Sets the swap interval of this window's context, making it current; before Initialize it is
    /// kept for then.
    /// </summary>
    public bool VSync
    {
        get => _options.VSync;
        set
        {
            _options.VSync = value;
            if (_context is null)
                return;
            _context.MakeCurrent();
            GlfwNative.glfwSwapInterval(value ? 1 : 0);
        }
    }

    public WindowState WindowState
    {
        get => GlfwNative.glfwGetWindowMonitor(Live) != 0 ? WindowState.Fullscreen
            : GlfwNative.glfwGetWindowAttrib(Handle, GlfwNative.Iconified) != 0 ? WindowState.Minimized
            : WindowState.Normal;
        set
        {
            var current = WindowState;
            if (value == current)
                return;
            // Leaving fullscreen puts the window back where it was before.
            if (current == WindowState.Fullscreen)
                GlfwNative.glfwSetWindowMonitor(Handle, 0, _windowedPos.X, _windowedPos.Y, _windowedSize.X, _windowedSize.Y, 0);
            switch (value)
            {
                case WindowState.Normal:
                    GlfwNative.glfwRestoreWindow(Handle);
                    break;
                case WindowState.Minimized:
                    GlfwNative.glfwIconifyWindow(Handle);
                    break;
                case WindowState.Fullscreen:
                    EnterFullscreen((GlfwMonitor)Monitor!);
                    break;
            }
        }
    }

    public IMonitor? Monitor
    {
        get
        {
            if (Handle == 0)
                return _monitor;
            var monitors = Windowing.Monitor.GetMonitors(this).Cast<GlfwMonitor>().ToList();
            nint fullscreenOn = GlfwNative.glfwGetWindowMonitor(Handle);
            if (fullscreenOn != 0)
                return monitors.Find(m => m.Handle == fullscreenOn);
            var centre = Position + Size / 2;
            return monitors.Find(m => m.Bounds.Contains(centre)) ?? monitors.FirstOrDefault();
        }
        set
        {
            // Before Initialize the choice is kept and applied there.
            if (Handle == 0 || value is null)
            {
                _monitor = value;
                return;
            }
            if (WindowState == WindowState.Fullscreen)
                EnterFullscreen((GlfwMonitor)value);
            else
                Position = value.Bounds.Origin + (value.Bounds.Size - Size) / 2;
        }
    }

    public void SetWindowIcon(ref RawImage icon)
    {
        using var pixels = icon.Pixels.Pin();
        var image = new GlfwNative.Image { Width = icon.Width, Height = icon.Height, Pixels = (byte*)pixels.Pointer };
        GlfwNative.glfwSetWindowIcon(Live, 1, &image);
    }

    public void Dispose()
    {
        if (Handle == 0)
            return;
        _windows.Remove(Handle);
        GlfwNative.glfwDestroyWindow(Handle);
        Handle = 0;
    }

    /// <summary>
    /// Uses the options' video mode, filling unset parts from the monitor's current mode.
    /// </summary>
    private void EnterFullscreen(GlfwMonitor monitor)
    {
        if (GlfwNative.glfwGetWindowMonitor(Handle) == 0)
        {
            _windowedPos = Position;
            _windowedSize = Size;
        }
        var size = _options.VideoMode.Resolution ?? monitor.VideoMode.Resolution!.Value;
        GlfwNative.glfwSetWindowMonitor(Handle, monitor.Handle, 0, 0, size.X, size.Y,
            _options.VideoMode.RefreshRate ?? GlfwNative.DontCare);
    }

    [UnmanagedCallersOnly]
    private static void OnSize(nint handle, int w, int h) => _windows.GetValueOrDefault(handle)?.Resize?.Invoke(new(w, h));

    [UnmanagedCallersOnly]
    private static void OnFramebufferSize(nint handle, int w, int h) => _windows.GetValueOrDefault(handle)?.FramebufferResize?.Invoke(new(w, h));

    [UnmanagedCallersOnly]
    private static void OnFocus(nint handle, int focused) => _windows.GetValueOrDefault(handle)?.FocusChanged?.Invoke(focused != 0);

    [UnmanagedCallersOnly]
    private static void OnKey(nint handle, int key, int scancode, int action, int mods) => _windows.GetValueOrDefault(handle)?.KeyInput?.Invoke(key, scancode, action);

    [UnmanagedCallersOnly]
    private static void OnChar(nint handle, uint codepoint) => _windows.GetValueOrDefault(handle)?.CharInput?.Invoke(codepoint);

    [UnmanagedCallersOnly]
    private static void OnCursor(nint handle, double x, double y) => _windows.GetValueOrDefault(handle)?.CursorInput?.Invoke(x, y);

    [UnmanagedCallersOnly]
    private static void OnButton(nint handle, int button, int action, int mods) => _windows.GetValueOrDefault(handle)?.ButtonInput?.Invoke(button, action);

    [UnmanagedCallersOnly]
    private static void OnScroll(nint handle, double x, double y) => _windows.GetValueOrDefault(handle)?.ScrollInput?.Invoke(x, y);
}
