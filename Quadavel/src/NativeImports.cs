/*
 * Declares the P/Invoke bindings the program uses to drive Dear ImGui through the cimgui library.
 * They cover context setup, the per-frame NewFrame, Render and draw-data cycle, window and widget
 * calls, input events, textures, the font atlas and a group of UI snapshot entry points. Every
 * call goes to the same native library with the Cdecl convention, and most also carry
 * SuppressGCTransition to lower call overhead. Text arguments are caller-owned byte pointers to
 * null-terminated UTF-8 that must stay pinned for the call. Booleans cross the boundary as byte,
 * with 0 meaning false and any other value meaning true.
 */
using System;
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;

namespace Quadavel
{
    /// <summary>
    /// The class holds no state, so each call acts on whichever ImGui context is current in the
    /// native library at that moment.
    /// </summary>
    public static class NativeImports
    {
        /// <summary>
        /// The runtime resolves this bare name with its usual per-platform library probing, such as
        /// cimgui.dll on Windows or libcimgui.so on Linux.
        /// </summary>
        private const string CImGuiLibrary = "cimgui";

        /// <summary>
        /// Passing null for the atlas gives the new context its own font atlas. The returned handle
        /// is the same value that the nint-typed calls below take, because IntPtr and nint are one
        /// type.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_CreateContext", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe IntPtr ImGui_CreateContext(ImFontAtlas* shared_font_atlas);

        /// <summary>
        /// After this call the handle must not be passed to SetCurrentContext or used in any other
        /// way.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_DestroyContext", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_DestroyContext(nint ctx);

        /// <summary>
        /// Use GetCurrentContext together with SetCurrentContext to save and restore the active
        /// context when more than one context exists.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetCurrentContext", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern nint ImGui_GetCurrentContext();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetCurrentContext", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetCurrentContext(nint ctx);

        /// <summary>
        /// The returned pointer refers into the current context, so it becomes invalid once that
        /// context is destroyed. It is the self argument that the ImGuiIO_Add* event calls below
        /// expect.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetIO", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImGuiIO* ImGui_GetIO();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetPlatformIO", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImGuiPlatformIO* ImGui_GetPlatformIO();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetStyle", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImGuiStyle* ImGui_GetStyle();

        /// <summary>
        /// NewFrame has no SuppressGCTransition. A suppressed transition forbids any call back into
        /// managed code, and a frame start may invoke registered callbacks. Keep it that way unless
        /// the native side is known never to call back.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_NewFrame", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ImGui_NewFrame();

        /// <summary>
        /// After Render, GetDrawData returns the finished frame's draw lists, which remain valid
        /// until the next NewFrame.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_Render", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_Render();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetDrawData", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImDrawData* ImGui_GetDrawData();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_StyleColorsDark", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_StyleColorsDark(ImGuiStyle* dst);

        /// <summary>
        /// End must be called whether Begin returns 0 or not. A nonzero return only means the
        /// contents are visible. When p_open is null the window has no close button; otherwise the
        /// byte it points to is set to 0 when the window is closed.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_Begin", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGui_Begin(byte* name, byte* p_open, ImGuiWindowFlags flags);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_End", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_End();

        /// <summary>
        /// The SetNextWindow* calls affect only the next Begin, and cond decides whether the value
        /// applies every frame or only once.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetNextWindowPosEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetNextWindowPosEx(Vec2 pos, ImGuiCond cond, Vec2 pivot);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetNextWindowSize", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetNextWindowSize(Vec2 size, ImGuiCond cond);

        /// <summary>
        /// When no resize callback is needed, pass 0 for the callback and null for its data.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetNextWindowSizeConstraints", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_SetNextWindowSizeConstraints(Vec2 size_min, Vec2 size_max, nint custom_callback, void* custom_callback_data);

        /// <summary>
        /// Each PushFontFloat must be matched by a PopFont within the same window scope.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PushFontFloat", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_PushFontFloat(ImFont* font, float font_size_base_unscaled);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PopFont", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PopFont();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetFontSize", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern float ImGui_GetFontSize();

        /// <summary>
        /// Each pushed color adds one entry to a stack, and PopStyleColorEx(count) removes count
        /// entries. For example, two pushes need one PopStyleColorEx(2).
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PushStyleColorImVec4", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PushStyleColorImVec4(ImGuiCol idx, Vec4 col);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PopStyleColorEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PopStyleColorEx(int count);

        /// <summary>
        /// Scalar style variables take the float overload and two-component ones take the Vec2
        /// overload. Each push counts toward PopStyleVarEx in the same way the colors do.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PushStyleVar", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PushStyleVar(ImGuiStyleVar idx, float val);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PushStyleVarImVec2", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PushStyleVarImVec2(ImGuiStyleVar idx, Vec2 val);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PopStyleVarEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PopStyleVarEx(int count);

        /// <summary>
        /// The width applies only to the next widget that is submitted.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetNextItemWidth", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetNextItemWidth(float item_width);

        /// <summary>
        /// Cursor positions are local to the current window, measured from its top-left corner.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetCursorPos", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern Vec2 ImGui_GetCursorPos();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetCursorPosY", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern float ImGui_GetCursorPosY();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetCursorPos", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetCursorPos(Vec2 local_pos);

        /// <summary>
        /// With offset_from_start_x 0 and spacing -1, the next item follows the previous one using
        /// the style's default spacing.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SameLineEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SameLineEx(float offset_from_start_x, float spacing);

        /// <summary>
        /// Dummy reserves layout space of the given size without drawing anything.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_Dummy", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_Dummy(Vec2 size);

        /// <summary>
        /// Pushed IDs are hashed into the IDs of the widgets that follow. Giving loop rows
        /// different ints keeps identically labelled widgets distinct, and each push must be
        /// matched by a PopID.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PushIDInt", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PushIDInt(int int_id);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_PopID", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_PopID();

        /// <summary>
        /// The text is passed as a printf-style format with no arguments, so any '%' sequence in it
        /// is read as a format specifier. TextDisabled and SetTooltip follow the same rule.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_Text", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_Text(byte* fmt);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_TextDisabled", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_TextDisabled(byte* fmt);

        /// <summary>
        /// A size of (0,0) sizes the button to fit its label, and the return value is nonzero on
        /// the frame the button is clicked.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_ButtonEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGui_ButtonEx(byte* label, Vec2 size);

        /// <summary>
        /// The byte pointed to by v is flipped in place when clicked, and the return value is
        /// nonzero on that frame.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_Checkbox", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGui_Checkbox(byte* label, byte* v);

        /// <summary>
        /// EndCombo must be called only when BeginCombo returns nonzero, after the selectable items
        /// have been submitted.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_BeginCombo", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGui_BeginCombo(byte* label, byte* preview_value, ImGuiComboFlags flags);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_EndCombo", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_EndCombo();
        
        /// <summary>
        /// selected uses 0 or 1 to highlight the current entry, and the return value is nonzero
        /// when the entry is clicked.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SelectableEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGui_SelectableEx(byte* label, byte selected, ImGuiSelectableFlags flags, Vec2 size);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetTooltip", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_SetTooltip(byte* fmt);

        /// <summary>
        /// Call this right after the entry that is selected, so that the open combo or list scrolls
        /// to and focuses it.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetItemDefaultFocus", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetItemDefaultFocus();

        /// <summary>
        /// IsItemHovered and GetItemID both describe the most recently submitted item.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_IsItemHovered", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern byte ImGui_IsItemHovered(ImGuiHoveredFlags flags);

        /// <summary>
        /// The returned ID can be passed to MarkItemEdited to flag that item as changed in the
        /// current frame.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetItemID", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern uint ImGui_GetItemID();

        /// <summary>
        /// Passing null for the viewport returns the foreground list of the main viewport, which is
        /// drawn on top of all windows.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetForegroundDrawListEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImDrawList* ImGui_GetForegroundDrawListEx(ImGuiViewport* viewport);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetFrameCount", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern int ImGui_GetFrameCount();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_GetMouseCursor", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern ImGuiMouseCursor ImGui_GetMouseCursor();

        /// <summary>
        /// This call and the two platform-window calls below keep normal GC transitions because
        /// they run the platform and renderer hooks in ImGuiPlatformIO. Call UpdatePlatformWindows
        /// after Render, then RenderPlatformWindowsDefaultEx, and call DestroyPlatformWindows
        /// before the context is destroyed.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_UpdatePlatformWindows", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ImGui_UpdatePlatformWindows();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_RenderPlatformWindowsDefaultEx", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void ImGui_RenderPlatformWindowsDefaultEx(void* platform_render_arg, void* renderer_render_arg);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_DestroyPlatformWindows", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ImGui_DestroyPlatformWindows();

        /// <summary>
        /// Events are queued on the IO object and take effect at the next NewFrame. down is 1 for a
        /// press and 0 for a release.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiIO_AddKeyEvent", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiIO_AddKeyEvent(ImGuiIO* self, ImGuiKey key, byte down);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiIO_AddMousePosEvent", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiIO_AddMousePosEvent(ImGuiIO* self, float x, float y);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiIO_AddMouseButtonEvent", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiIO_AddMouseButtonEvent(ImGuiIO* self, int button, byte down);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiIO_AddMouseWheelEvent", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiIO_AddMouseWheelEvent(ImGuiIO* self, float wheel_x, float wheel_y);

        /// <summary>
        /// The value is one UTF-16 code unit. A character outside the BMP arrives as two calls,
        /// first the high surrogate and then the low one.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiIO_AddInputCharacterUTF16", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiIO_AddInputCharacterUTF16(ImGuiIO* self, ushort c);

        /// <summary>
        /// The caller owns the clipper struct. Call Begin with the total count and row height (a
        /// height of -1 lets the first step measure it), then loop while Step returns nonzero and
        /// draw only the rows in the clipper's display range on each pass.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiListClipper_Begin", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiListClipper_Begin(ImGuiListClipper* self, int items_count, float items_height);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiListClipper_Step", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe byte ImGuiListClipper_Step(ImGuiListClipper* self);

        /// <summary>
        /// Forces one index into the displayed range, for example to keep a focused row alive. Call
        /// it after Begin and before the Step loop.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGuiListClipper_IncludeItemByIndex", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGuiListClipper_IncludeItemByIndex(ImGuiListClipper* self, int item_index);

        [DllImport(CImGuiLibrary, EntryPoint = "ImDrawCmd_GetTexID", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe uint ImDrawCmd_GetTexID(ImDrawCmd* self);

        /// <summary>
        /// col is a packed 32-bit color in Dear ImGui's layout, with R in the low byte and A in the
        /// high byte. Opaque red is 0xFF0000FF.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImDrawList_AddLineEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImDrawList_AddLineEx(ImDrawList* self, Vec2 p1, Vec2 p2, uint col, float thickness, ImDrawFlags flags);

        [DllImport(CImGuiLibrary, EntryPoint = "ImDrawList_AddRectFilledEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImDrawList_AddRectFilledEx(ImDrawList* self, Vec2 p_min, Vec2 p_max, uint col, float rounding, ImDrawFlags flags);

        /// <summary>
        /// A null text_end means the text runs to its terminator. A wrap_width of 0 turns wrapping
        /// off, and a null clip rect uses the draw list's current clip.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImDrawList_AddTextImFontPtrEx", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImDrawList_AddTextImFontPtrEx(ImDrawList* self, ImFont* font, float font_size, Vec2 pos, uint col, byte* text_begin, byte* text_end, float wrap_width, Vec4* cpu_fine_clip_rect);

        /// <summary>
        /// GetPixelsAt returns the address of the pixel at (x, y) in the texture's pixel buffer,
        /// while GetPixels returns the start of that buffer.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImTextureData_GetPixels", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void* ImTextureData_GetPixels(ImTextureData* self);

        [DllImport(CImGuiLibrary, EntryPoint = "ImTextureData_GetPixelsAt", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void* ImTextureData_GetPixelsAt(ImTextureData* self, int x, int y);

        /// <summary>
        /// After a renderer processes a texture request, it reports the result with SetTexID and
        /// SetStatus on the same ImTextureData.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImTextureData_SetTexID", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImTextureData_SetTexID(ImTextureData* self, uint tex_id);

        [DllImport(CImGuiLibrary, EntryPoint = "ImTextureData_SetStatus", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImTextureData_SetStatus(ImTextureData* self, ImTextureStatus status);

        [DllImport(CImGuiLibrary, EntryPoint = "ImFontAtlas_AddFontDefaultVector", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImFont* ImFontAtlas_AddFontDefaultVector(ImFontAtlas* self, ImFontConfig* font_cfg);

        /// <summary>
        /// font_data must remain valid for as long as the atlas uses it. size_pixels gives the
        /// rasterised height.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImFontAtlas_AddFontFromMemoryTTF", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImFont* ImFontAtlas_AddFontFromMemoryTTF(ImFontAtlas* self, void* font_data, int font_data_size, float size_pixels, ImFontConfig* font_cfg, ushort* glyph_ranges);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_MarkItemEdited", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_MarkItemEdited(uint id);

        /// <summary>
        /// The snapshot calls form one group. Each Capture*Snapshot returns a native vector, which
        /// is handed back to the matching Destroy*Snapshot under the typed vector name.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_BeginUiSnapshot", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_BeginUiSnapshot();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_CaptureWindowSnapshot", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImVector* ImGui_CaptureWindowSnapshot();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_DestroyWindowSnapshot", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_DestroyWindowSnapshot(ImVector_UiWindowSnapshot* snapshot);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_CaptureItemSnapshot", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe ImVector* ImGui_CaptureItemSnapshot();

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_DestroyItemSnapshot", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_DestroyItemSnapshot(ImVector_UiItemSnapshot* snapshot);

        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_SetLastItemSnapshotSelected", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern void ImGui_SetLastItemSnapshotSelected();

        /// <summary>
        /// text_end marks the end of the reported text, which is read from text up to that pointer.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_ReportLastTextItem", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_ReportLastTextItem(byte* text, byte* text_end);

        /// <summary>
        /// This receives the same label and preview pointers as BeginCombo, and opened carries its
        /// result as 0 or 1.
        /// </summary>
        [DllImport(CImGuiLibrary, EntryPoint = "ImGui_ReportLastComboItem", CallingConvention = CallingConvention.Cdecl), SuppressGCTransition]
        public static extern unsafe void ImGui_ReportLastComboItem(byte* label, byte* preview_value, byte opened);
    }
}
