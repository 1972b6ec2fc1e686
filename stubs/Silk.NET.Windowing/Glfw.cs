// Stand-in for Silk.NET.GLFW (not served here): Glfw.GetApi().WindowHint, the one member the project
// calls, plus the libglfw3 (3.3) entry points that the windowing and input stand-ins beside it use.
using System.Runtime.InteropServices;
using Silk.NET.Core;

namespace Silk.NET.GLFW;

/// <summary>
/// Boolean window hints; values are GLFW's.
/// </summary>
public enum WindowHintBool
{
    /// <summary>
    /// Only this one boolean hint is defined in this stub, unlike Silk.NET's WindowHintBool, which
    /// lists GLFW's other boolean window hints as well.
    /// </summary>
    FocusOnShow = 0x2000C,
}

/// <summary>
/// The GLFW API object; hints set here apply to every window created after.
/// </summary>
public sealed class Glfw
{
    private static readonly Glfw _api = new();

    /// <summary>
    /// The class offers WindowHint alone, unlike Silk.NET's Glfw, which wraps most of the GLFW API.
    /// </summary>
    public static Glfw GetApi()
    {
        GlfwNative.EnsureInit();
        return _api;
    }

    public void WindowHint(WindowHintBool hint, bool value) => GlfwNative.glfwWindowHint((int)hint, value ? 1 : 0);
}

internal static unsafe class GlfwNative
{
    private const string Lib = "libglfw.so.3";

    public const int Iconified = 0x20002, Resizable = 0x20003, Visible = 0x20004,
        Decorated = 0x20005, Floating = 0x20007, Samples = 0x2100D,
        ContextVersionMajor = 0x22002, ContextVersionMinor = 0x22003, ForwardCompat = 0x22006,
        Profile = 0x22008, CoreProfile = 0x32001, Cursor = 0x33001, CursorNormal = 0x34001,
        ArrowCursor = 0x36001, DontCare = -1;

    private static bool _initialized;

    /// <summary>
    /// Initialises GLFW once, on first use; it is never terminated.
    /// </summary>
    public static void EnsureInit()
    {
        if (_initialized)
            return;
        if (glfwInit() == 0)
            throw new PlatformException("GLFW could not be initialised: " + LastError());
        _initialized = true;
    }

    public static string LastError()
    {
        byte* text;
        glfwGetError(&text);
        return text == null ? "no GLFW error" : Marshal.PtrToStringUTF8((nint)text)!;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct VidMode
    {
        public int Width, Height, RedBits, GreenBits, BlueBits, RefreshRate;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Image
    {
        public int Width, Height;
        public byte* Pixels;
    }

    [DllImport(Lib)] public static extern int glfwInit();
    [DllImport(Lib)] public static extern int glfwGetError(byte** description);
    [DllImport(Lib)] public static extern void glfwWindowHint(int hint, int value);
    [DllImport(Lib)] public static extern nint glfwCreateWindow(int width, int height, [MarshalAs(UnmanagedType.LPUTF8Str)] string title, nint monitor, nint share);
    [DllImport(Lib)] public static extern void glfwDestroyWindow(nint window);
    [DllImport(Lib)] public static extern int glfwWindowShouldClose(nint window);
    [DllImport(Lib)] public static extern void glfwSetWindowShouldClose(nint window, int value);
    [DllImport(Lib)] public static extern void glfwPollEvents();
    [DllImport(Lib)] public static extern void glfwMakeContextCurrent(nint window);
    [DllImport(Lib)] public static extern nint glfwGetCurrentContext();
    [DllImport(Lib)] public static extern void glfwSwapBuffers(nint window);
    [DllImport(Lib)] public static extern void glfwSwapInterval(int interval);
    [DllImport(Lib)] public static extern nint glfwGetProcAddress([MarshalAs(UnmanagedType.LPUTF8Str)] string name);
    [DllImport(Lib)] public static extern void glfwGetWindowPos(nint window, out int x, out int y);
    [DllImport(Lib)] public static extern void glfwSetWindowPos(nint window, int x, int y);
    [DllImport(Lib)] public static extern void glfwGetWindowSize(nint window, out int width, out int height);
    [DllImport(Lib)] public static extern void glfwSetWindowSize(nint window, int width, int height);
    [DllImport(Lib)] public static extern void glfwGetFramebufferSize(nint window, out int width, out int height);
    [DllImport(Lib)] public static extern void glfwSetWindowTitle(nint window, [MarshalAs(UnmanagedType.LPUTF8Str)] string title);
    [DllImport(Lib)] public static extern void glfwSetWindowIcon(nint window, int count, Image* images);
    [DllImport(Lib)] public static extern void glfwShowWindow(nint window);
    [DllImport(Lib)] public static extern void glfwHideWindow(nint window);
    [DllImport(Lib)] public static extern void glfwFocusWindow(nint window);
    [DllImport(Lib)] public static extern void glfwIconifyWindow(nint window);
    [DllImport(Lib)] public static extern void glfwRestoreWindow(nint window);
    [DllImport(Lib)] public static extern int glfwGetWindowAttrib(nint window, int attrib);
    [DllImport(Lib)] public static extern nint glfwGetWindowMonitor(nint window);
    [DllImport(Lib)] public static extern void glfwSetWindowMonitor(nint window, nint monitor, int x, int y, int width, int height, int refreshRate);
    [DllImport(Lib)] public static extern nint* glfwGetMonitors(out int count);
    [DllImport(Lib)] public static extern void glfwGetMonitorPos(nint monitor, out int x, out int y);
    [DllImport(Lib)] public static extern VidMode* glfwGetVideoMode(nint monitor);
    [DllImport(Lib)] public static extern VidMode* glfwGetVideoModes(nint monitor, out int count);
    [DllImport(Lib)] public static extern nint glfwCreateStandardCursor(int shape);
    [DllImport(Lib)] public static extern void glfwSetCursor(nint window, nint cursor);
    [DllImport(Lib)] public static extern void glfwSetInputMode(nint window, int mode, int value);
    [DllImport(Lib)] public static extern int glfwGetKey(nint window, int key);
    [DllImport(Lib)] public static extern nint glfwSetWindowSizeCallback(nint window, delegate* unmanaged<nint, int, int, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetFramebufferSizeCallback(nint window, delegate* unmanaged<nint, int, int, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetWindowFocusCallback(nint window, delegate* unmanaged<nint, int, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetKeyCallback(nint window, delegate* unmanaged<nint, int, int, int, int, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetCharCallback(nint window, delegate* unmanaged<nint, uint, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetCursorPosCallback(nint window, delegate* unmanaged<nint, double, double, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetMouseButtonCallback(nint window, delegate* unmanaged<nint, int, int, int, void> callback);
    [DllImport(Lib)] public static extern nint glfwSetScrollCallback(nint window, delegate* unmanaged<nint, double, double, void> callback);
}
