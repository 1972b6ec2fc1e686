/*
 * Puts each secondary ImGui viewport in its own Silk.NET window whose GL context is shared with
 * the main one, and feeds that window's keyboard and mouse events into ImGui's IO queue. The
 * constructor creates the window hidden and stores a GCHandle to the wrapper in
 * vp.PlatformUserData, so later viewport callbacks get the object back through Resolve. Dispose
 * must run once per wrapper to unhook events and free that handle. Mouse positions are shifted
 * from window-local to screen coordinates, and key events also update ImGui's separate modifier
 * flags. The file also holds a cursor extension that writes the shape only when it changes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;
using Silk.NET.Core;
using Silk.NET.Core.Contexts;
using Silk.NET.GLFW;
using Silk.NET.Input;
using Silk.NET.Maths;
using Silk.NET.OpenGL;
using Silk.NET.Windowing;

namespace Quadavel.ImGuiOpenGL
{
    public static class SilkMouseExtensions
    {
        public static void SetStandardCursor(this IMouse mouse, StandardCursor stdCursor)
        {
            // Returns early when the requested shape is already shown, which skips the update.
            var cursor = mouse.Cursor;
            if (cursor.StandardCursor == stdCursor)
                return;
            cursor.StandardCursor = stdCursor;
        }
    }

    internal sealed partial class ImGuiViewportWindow : IDisposable
    {
        private readonly IWindow _window;
        private readonly IGLContext _glCtxt;
        private readonly IInputContext _input;
        /// <summary>
        /// Keeps this object reachable while ImGui holds its pointer in PlatformUserData; freed in
        /// Dispose.
        /// </summary>
        private readonly GCHandle _handle;
        /// <summary>
        /// Stays null when the input context reports no keyboard, and only the first device is
        /// used; the same holds for the mouse below.
        /// </summary>
        private readonly IKeyboard? _keyboard;
        private readonly IMouse? _mouse;
        /// <summary>
        /// Written only by the FocusChanged handler set in the constructor, so it reads false until
        /// the first focus event.
        /// </summary>
        private bool _isFocused;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint SetWindowLongPtrW(nint hWnd, int nIndex, nint dwNewLong);

        public bool IsFocused => _isFocused;

        public bool IsMinimized => _window.WindowState == WindowState.Minimized;

        internal IMouse? Mouse => _mouse;

        [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "<Pending>")]
        public ImGuiViewportWindow(ImGuiViewportPtr vp, IGLContext sharedGlContext, bool isGlfwBackend, RawImage? icon, nint ownerHwnd)
        {
            // With the hint off, showing the new window does not take focus from the current one;
            // it is switched back on after Initialize so later windows are not affected.
            if (isGlfwBackend)
                Glfw.GetApi().WindowHint(WindowHintBool.FocusOnShow, false);
            // Float position and size are truncated to int, so a viewport at X 100.7 opens at 100.
            var opts = WindowOptions.Default with
            {
                Position = new Vector2D<int>((int)vp.Pos.X, (int)vp.Pos.Y),
                Size = new Vector2D<int>((int)vp.Size.X, (int)vp.Size.Y),
                IsVisible = false,
                WindowBorder = vp.Flags.HasFlag(ImGuiViewportFlags.NoDecoration)
                    ? WindowBorder.Hidden
                    : WindowBorder.Resizable,
                TopMost = vp.Flags.HasFlag(ImGuiViewportFlags.TopMost),
                SharedContext = sharedGlContext
            };
            _window = Window.Create(opts);
            // Initialize creates the native window and GL context now, so Native and GLContext can
            // be read below.
            _window.Initialize();
            if (isGlfwBackend)
                Glfw.GetApi().WindowHint(WindowHintBool.FocusOnShow, true);
            if (icon is { } v)
                _window.SetWindowIcon(ref v);
            // Handle stays zero when there is no Win32 window, which skips the owner call and
            // leaves PlatformHandle zero.
            var handle = _window.Native?.Win32?.Hwnd ?? IntPtr.Zero;
            // https://docs.microsoft.com/en-us/windows/win32/winmsg/window-features#owned-windows
            if (handle != IntPtr.Zero && ownerHwnd != IntPtr.Zero)
                _ = SetWindowLongPtrW(handle, -8, ownerHwnd);

            _window.FocusChanged += focused => _isFocused = focused;

            _glCtxt = _window.GLContext ??
                      throw new InvalidOperationException(
                          "Unable to create viewport window GL context.");

            // The input context is assigned inside the test, so _input is set even when no
            // keyboard is found.
            if ((_input = _window.CreateInput()).Keyboards.Count > 0)
            {
                _keyboard = _input.Keyboards[0];
                _keyboard.KeyChar += OnKeyChar;
                _keyboard.KeyDown += OnKeyDown;
                _keyboard.KeyUp += OnKeyUp;
            }
            if (_input.Mice.Count > 0)
            {
                _mouse = _input.Mice[0];
                _mouse.MouseMove += OnMouseMoved;
                _mouse.MouseDown += OnMouseDown;
                _mouse.MouseUp += OnMouseUp;
                _mouse.Scroll += OnMouseScroll;
            }

            // The handle must exist before its pointer is stored, since Resolve turns that pointer
            // back into this object.
            _handle = GCHandle.Alloc(this);
            vp.PlatformUserData = GCHandle.ToIntPtr(_handle);
            vp.PlatformHandle = handle;
        }

        /// <summary>
        /// Returns null for a viewport the constructor has not run on, whose PlatformUserData is
        /// still zero.
        /// </summary>
        public static ImGuiViewportWindow? Resolve(ImGuiViewportPtr vp)
        {
            if (vp.PlatformUserData == IntPtr.Zero)
                return null;
            return (ImGuiViewportWindow)GCHandle
                .FromIntPtr(vp.PlatformUserData).Target!;
        }

        public void Show() => _window.IsVisible = true;

        /// <summary>
        /// Truncates like the constructor, so 50.9 becomes 50.
        /// </summary>
        public void SetPos(Vec2 pos) => _window.Position = new Vector2D<int>((int)pos.X, (int)pos.Y);

        public Vec2 GetPos() => new(_window.Position.X, _window.Position.Y);

        public void SetSize(Vec2 size) => _window.Size = new Vector2D<int>((int)size.X, (int)size.Y);

        public Vec2 GetSize() => new(_window.Size.X, _window.Size.Y);

        public void SetFocus() => _window.Focus();

        public void SetTitle(string title) => _window.Title = title;

        /// <summary>
        /// Rendering a viewport needs MakeCurrent before its GL calls and SwapBuffers after them.
        /// </summary>
        public void MakeCurrent() => _glCtxt.MakeCurrent();

        public void SwapBuffers() => _glCtxt.SwapBuffers();

        /// <summary>
        /// Unhooks the input before the window and its input go, then frees the handle that
        /// PlatformUserData holds.
        /// </summary>
        public void Dispose()
        {
            if (_keyboard is not null)
            {
                _keyboard.KeyChar -= OnKeyChar;
                _keyboard.KeyDown -= OnKeyDown;
                _keyboard.KeyUp -= OnKeyUp;
            }
            if (_mouse is not null)
            {
                _mouse.MouseMove -= OnMouseMoved;
                _mouse.MouseDown -= OnMouseDown;
                _mouse.MouseUp -= OnMouseUp;
                _mouse.Scroll -= OnMouseScroll;
            }
            _input.Dispose();
            _window.Dispose();
            _handle.Free();
        }

        private void OnMouseMoved(IMouse mouse, System.Numerics.Vector2 pos)
        {
            // Event positions are relative to the window, so adding the window origin gives screen
            // coordinates: a move to (10, 20) in a window at (300, 200) is sent as (310, 220).
            ImGui.GetIO().AddMousePosEvent(pos.X + _window.Position.X, pos.Y + _window.Position.Y);
        }

        /// <summary>
        /// The cast relies on Silk's Left, Right and Middle values matching ImGui's button indices
        /// 0, 1 and 2; ImGui has five buttons, so any button past them is dropped.
        /// </summary>
        private void OnMouseDown(IMouse mouse, Silk.NET.Input.MouseButton btn)
        {
            // Casting to uint turns any negative value into a large one, so the single test also
            // rejects it.
            if ((uint)btn < 5) ImGui.GetIO().AddMouseButtonEvent((int)btn, true);
        }

        private void OnMouseUp(IMouse mouse, Silk.NET.Input.MouseButton btn)
        {
            if ((uint)btn < 5) ImGui.GetIO().AddMouseButtonEvent((int)btn, false);
        }

        /// <summary>
        /// X is the horizontal and Y the vertical wheel amount, passed on unscaled.
        /// </summary>
        private void OnMouseScroll(IMouse mouse, Silk.NET.Input.ScrollWheel wheel) => ImGui.GetIO().AddMouseWheelEvent(wheel.X, wheel.Y);

        private void OnKeyDown(IKeyboard kb, Key key, int scanCode) => SetKeyState(kb, key, true);

        private void OnKeyUp(IKeyboard kb, Key key, int scanCode) => SetKeyState(kb, key, false);

        /// <summary>
        /// Each UTF-16 unit is passed on alone, and ImGui joins surrogate halves that arrive one
        /// after the other.
        /// </summary>
        private void OnKeyChar(IKeyboard kb, char ch) => ImGui.GetIO().AddInputCharacterUTF16(ch);

        private static void SetKeyState(IKeyboard kb, Key key, bool down)
        {
            // Keys the converter maps to None are dropped, and so are their modifier updates.
            ImGuiKey imKey = Convert.ToImguiKeyOrNone(key);
            if (imKey == ImGuiKey.None)
                return;
            ImGuiIOPtr io = ImGui.GetIO();
            io.AddKeyEvent(imKey, down);

            // ImGui tracks modifier state separately, so either physical key also drives the Mod
            // flag, which stays set while the other key of the pair is held.
            switch (imKey)
            {
                case ImGuiKey.LeftShift or ImGuiKey.RightShift:
                    // The flag is read from both physical keys, so releasing left Shift while
                    // right Shift is held still sends ModShift as down.
                    io.AddKeyEvent(ImGuiKey.ModShift, kb.IsKeyPressed(Key.ShiftLeft) || kb.IsKeyPressed(Key.ShiftRight));
                    break;
                case ImGuiKey.LeftCtrl or ImGuiKey.RightCtrl:
                    io.AddKeyEvent(ImGuiKey.ModCtrl, kb.IsKeyPressed(Key.ControlLeft) || kb.IsKeyPressed(Key.ControlRight));
                    break;
                case ImGuiKey.LeftAlt or ImGuiKey.RightAlt:
                    io.AddKeyEvent(ImGuiKey.ModAlt, kb.IsKeyPressed(Key.AltLeft) || kb.IsKeyPressed(Key.AltRight));
                    break;
                case ImGuiKey.LeftSuper or ImGuiKey.RightSuper:
                    io.AddKeyEvent(ImGuiKey.ModSuper, kb.IsKeyPressed(Key.SuperLeft) || kb.IsKeyPressed(Key.SuperRight));
                    break;
            }
        }
    }
}
