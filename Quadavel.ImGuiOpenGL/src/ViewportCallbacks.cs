/*
 * Delegate types with the Cdecl calling convention for viewport callbacks that native ImGui code
 * calls, taking the viewport plus a vector, render argument or title pointer.
 */
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;

namespace Quadavel.ImGuiOpenGL
{
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ViewportAction(ImGuiViewportPtr vp);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate byte ViewportBoolFunc(ImGuiViewportPtr vp);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ViewportVec2Action(ImGuiViewportPtr vp, Vec2 value);

    /// <summary>
    /// The result is written through the pointer, not returned.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void ViewportVec2Func(ImGuiViewportPtr vp, Vec2* result);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ViewportRenderAction(ImGuiViewportPtr vp, nint renderArg);

    /// <summary>
    /// The title arrives as a raw native pointer, which the handler must turn into a string itself.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void ViewportTitleAction(ImGuiViewportPtr vp, nint titlePtr);
}
