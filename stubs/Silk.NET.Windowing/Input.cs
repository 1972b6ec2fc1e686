// Stand-in for Silk.NET.Input (not served here): the keyboard, mouse and cursor members the project
// calls, fed by the GLFW callbacks of the windowing stand-in beside it. Key values are GLFW's key codes.
using System.Numerics;
using Silk.NET.GLFW;
using Silk.NET.Windowing;

namespace Silk.NET.Input;

/// <summary>
/// Only the keys the project names; any other GLFW key code comes through as an unnamed value, as
/// the A to Z, 0 to 9 and F1 to F12 ranges of the ImGui conversion expect.
/// </summary>
public enum Key
{
    Space = 32,
    Comma = 44, Period = 46,
    Number0 = 48, Number9 = 57,
    A = 65, T = 84, Z = 90,
    Escape = 256, Enter, Tab, Backspace, Insert, Delete, Right, Left, Down, Up, PageUp, PageDown, Home, End,
    F1 = 290, F12 = 301,
    ShiftLeft = 340, ControlLeft, AltLeft, SuperLeft, ShiftRight, ControlRight, AltRight, SuperRight, Menu,
}

/// <summary>
/// GLFW's button numbers: Left, Right and Middle are 0, 1 and 2; the others come through unnamed.
/// </summary>
public enum MouseButton { Left, Right, Middle }

public readonly record struct ScrollWheel(float X, float Y);

/// <summary>
/// GLFW 3.3 has no resize-all, diagonal-resize or not-allowed shape: the first three show a crosshair,
/// not-allowed the arrow.
/// </summary>
public enum StandardCursor { Default, IBeam, Crosshair, Hand, HResize, VResize, ResizeAll, NwseResize, NeswResize, NotAllowed }

public enum CursorMode { Normal, Hidden, Disabled }

public interface IInputContext : IDisposable
{
    IReadOnlyList<IKeyboard> Keyboards { get; }
    IReadOnlyList<IMouse> Mice { get; }
}

public interface IKeyboard
{
    /// <summary>
    /// Raised on a press and on each key repeat; the int is the platform scancode.
    /// </summary>
    event Action<IKeyboard, Key, int>? KeyDown;
    event Action<IKeyboard, Key, int>? KeyUp;
    /// <summary>
    /// A character outside the BMP comes as two calls, one per surrogate.
    /// </summary>
    event Action<IKeyboard, char>? KeyChar;
    /// <summary>
    /// Whether the key is held now; inside KeyDown and KeyUp this is already the new state.
    /// </summary>
    bool IsKeyPressed(Key key);
}

public interface IMouse
{
    ICursor Cursor { get; }
    /// <summary>
    /// The position is window-local, in screen coordinates.
    /// </summary>
    event Action<IMouse, Vector2>? MouseMove;
    event Action<IMouse, MouseButton>? MouseDown;
    event Action<IMouse, MouseButton>? MouseUp;
    event Action<IMouse, ScrollWheel>? Scroll;
}

public interface ICursor
{
    StandardCursor StandardCursor { get; set; }
    CursorMode CursorMode { get; set; }
}

public static class InputWindowExtensions
{
    /// <summary>
    /// One keyboard and one mouse for the view's window; dispose the context to detach them.
    /// </summary>
    public static IInputContext CreateInput(this IView view) => new GlfwInput((GlfwWindow)view);
}

internal sealed class GlfwInput : IInputContext
{
    private readonly GlfwKeyboard _keyboard;
    private readonly GlfwMouse _mouse;

    public GlfwInput(GlfwWindow window)
    {
        _keyboard = new GlfwKeyboard(window);
        _mouse = new GlfwMouse(window);
        Keyboards = [_keyboard];
        Mice = [_mouse];
    }

    public IReadOnlyList<IKeyboard> Keyboards { get; }
    public IReadOnlyList<IMouse> Mice { get; }

    public void Dispose()
    {
        _keyboard.Dispose();
        _mouse.Dispose();
    }
}

internal sealed class GlfwKeyboard : IKeyboard, IDisposable
{
    private readonly GlfwWindow _window;

    public GlfwKeyboard(GlfwWindow window)
    {
        _window = window;
        _window.KeyInput += OnKey;
        _window.CharInput += OnChar;
    }

    public event Action<IKeyboard, Key, int>? KeyDown;
    public event Action<IKeyboard, Key, int>? KeyUp;
    public event Action<IKeyboard, char>? KeyChar;

    public bool IsKeyPressed(Key key) => GlfwNative.glfwGetKey(_window.Handle, (int)key) == 1;

    // GLFW actions: 0 release, 1 press, 2 repeat.
    private void OnKey(int key, int scancode, int action)
        => (action == 0 ? KeyUp : KeyDown)?.Invoke(this, (Key)key, scancode);

    private void OnChar(uint codepoint)
    {
        foreach (char c in char.ConvertFromUtf32((int)codepoint))
            KeyChar?.Invoke(this, c);
    }

    public void Dispose()
    {
        _window.KeyInput -= OnKey;
        _window.CharInput -= OnChar;
    }
}

internal sealed class GlfwMouse : IMouse, ICursor, IDisposable
{
    // Standard cursors are created once per shape and shared by every window.
    private static readonly Dictionary<StandardCursor, nint> _shapes = new();
    private readonly GlfwWindow _window;
    private StandardCursor _standardCursor;
    private CursorMode _cursorMode;

    public GlfwMouse(GlfwWindow window)
    {
        _window = window;
        _window.CursorInput += OnCursor;
        _window.ButtonInput += OnButton;
        _window.ScrollInput += OnScroll;
    }

    public event Action<IMouse, Vector2>? MouseMove;
    public event Action<IMouse, MouseButton>? MouseDown;
    public event Action<IMouse, MouseButton>? MouseUp;
    public event Action<IMouse, ScrollWheel>? Scroll;

    public ICursor Cursor => this;

    public StandardCursor StandardCursor
    {
        get => _standardCursor;
        set
        {
            _standardCursor = value;
            GlfwNative.glfwSetCursor(_window.Handle, value == StandardCursor.Default ? 0 : Shape(value));
        }
    }

    public CursorMode CursorMode
    {
        get => _cursorMode;
        set => GlfwNative.glfwSetInputMode(_window.Handle, GlfwNative.Cursor, GlfwNative.CursorNormal + (int)(_cursorMode = value));
    }

    private static nint Shape(StandardCursor cursor)
    {
        if (!_shapes.TryGetValue(cursor, out nint shape))
        {
            int glfwShape = cursor switch
            {
                StandardCursor.IBeam => 1,
                StandardCursor.Crosshair or StandardCursor.ResizeAll or StandardCursor.NwseResize or StandardCursor.NeswResize => 2,
                StandardCursor.Hand => 3,
                StandardCursor.HResize => 4,
                StandardCursor.VResize => 5,
                _ => 0,
            };
            _shapes[cursor] = shape = GlfwNative.glfwCreateStandardCursor(GlfwNative.ArrowCursor + glfwShape);
        }
        return shape;
    }

    private void OnCursor(double x, double y) => MouseMove?.Invoke(this, new Vector2((float)x, (float)y));

    private void OnButton(int button, int action)
        => (action == 0 ? MouseUp : MouseDown)?.Invoke(this, (MouseButton)button);

    private void OnScroll(double x, double y) => Scroll?.Invoke(this, new ScrollWheel((float)x, (float)y));

    public void Dispose()
    {
        _window.CursorInput -= OnCursor;
        _window.ButtonInput -= OnButton;
        _window.ScrollInput -= OnScroll;
    }
}
