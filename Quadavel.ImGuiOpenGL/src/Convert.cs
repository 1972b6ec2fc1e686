using System.Runtime.InteropServices;
using Silk.NET.Input;

namespace Quadavel.ImGuiOpenGL;

/// <summary>
/// The conversions the controller and the viewport windows call. They live here, not in the
/// bindings' Convert, because the bindings know nothing of Silk's Key.
/// </summary>
internal static class Convert
{
    /// <summary>
    /// Keys ImGui has no name for give None.
    /// </summary>
    public static ImGuiKey ToImguiKeyOrNone(Key key) => key switch
    {
        >= Key.A and <= Key.Z => ImGuiKey.A + (key - Key.A),
        >= Key.Number0 and <= Key.Number9 => ImGuiKey._0 + (key - Key.Number0),
        >= Key.F1 and <= Key.F12 => ImGuiKey.F1 + (key - Key.F1),
        Key.Tab => ImGuiKey.Tab,
        Key.Left => ImGuiKey.LeftArrow,
        Key.Right => ImGuiKey.RightArrow,
        Key.Up => ImGuiKey.UpArrow,
        Key.Down => ImGuiKey.DownArrow,
        Key.PageUp => ImGuiKey.PageUp,
        Key.PageDown => ImGuiKey.PageDown,
        Key.Home => ImGuiKey.Home,
        Key.End => ImGuiKey.End,
        Key.Insert => ImGuiKey.Insert,
        Key.Delete => ImGuiKey.Delete,
        Key.Backspace => ImGuiKey.Backspace,
        Key.Space => ImGuiKey.Space,
        Key.Enter => ImGuiKey.Enter,
        Key.Escape => ImGuiKey.Escape,
        Key.ControlLeft => ImGuiKey.LeftCtrl,
        Key.ShiftLeft => ImGuiKey.LeftShift,
        Key.AltLeft => ImGuiKey.LeftAlt,
        Key.SuperLeft => ImGuiKey.LeftSuper,
        Key.ControlRight => ImGuiKey.RightCtrl,
        Key.ShiftRight => ImGuiKey.RightShift,
        Key.AltRight => ImGuiKey.RightAlt,
        Key.SuperRight => ImGuiKey.RightSuper,
        Key.Menu => ImGuiKey.Menu,
        _ => ImGuiKey.None,
    };

    /// <summary>
    /// A zero pointer gives null.
    /// </summary>
    public static string? PtrToUtf8String(nint ptr) => Marshal.PtrToStringUTF8(ptr);
}
