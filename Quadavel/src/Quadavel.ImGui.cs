/*
 * Managed wrappers over a native Dear ImGui build. The static ImGui methods forward to
 * NativeImports, turning each string into a native buffer that is disposed when the call returns
 * and each bool into a 0/1 byte. The thin ...Ptr structs wrap raw native pointers and read or
 * write fields of the native structs in place. ImVector and ImPtrVector give a view over a native
 * vector's header and its element array. Text, combo and selectable calls also report to
 * UiSnapshotHooks after the native call, and those reports reach native code only while snapshots
 * are enabled. A module initializer registers the native library resolver before any binding runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;
using Quadavel.ImGuiScopes;


namespace Quadavel
{
    /// <summary>
    /// Helpers that turn managed arguments into the forms the native calls take.
    /// </summary>
    internal static class Convert
    {
        /// <summary>
        /// Callers dispose the returned wrapper with using, so the native copy of the text only
        /// lives until the end of the calling method.
        /// </summary>
        public static NativeStringWrapper AsNativeString(string text) => new NativeStringWrapper(text);

        /// <summary>
        /// Native booleans are bytes: true becomes 1 and false becomes 0.
        /// </summary>
        public static byte AsNativeByte(bool b) => (byte)(b ? 1 : 0);
    }
}


namespace Quadavel
{
    public partial struct ImDrawDataPtr
    {
        /// <summary>
        /// The raw draw data this wrapper points into; every property reads through it, so the
        /// pointer must stay valid while the wrapper is in use.
        /// </summary>
        public unsafe ImDrawData* NativePtr { get; }

        public unsafe ImDrawDataPtr(ImDrawData* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImDrawDataPtr(ImDrawData* nativePtr) => new(nativePtr);

        public unsafe ImVector<ImDrawListPtr> CmdLists
        {
            // ImVector<T> copies the native vector header when it is built, so each read of this
            // property takes a fresh copy of the current size and data pointer.
            get => new ImVector<ImDrawListPtr>(NativePtr->CmdLists);
        }

        public unsafe ImVector<ImTextureDataPtr> Textures
        {
            get => new ImVector<ImTextureDataPtr>(NativePtr->Textures);
        }
    }
}


namespace Quadavel
{
    /// <summary>
    /// Managed mirror of the native font config, handed over by pointer, so the field order and
    /// types must keep matching the native layout.
    /// </summary>
    public struct ImFontConfig
    {
        /// <summary>
        /// Inline 40-byte buffer stored inside the struct, not a pointer to a string.
        /// </summary>
        public unsafe fixed byte Name[40];




        public unsafe void* FontData;

        public int FontDataSize;

        /// <summary>
        /// Byte flag, with 1 meaning true, as with the other byte fields here.
        /// </summary>
        public byte FontDataOwnedByAtlas;

        public byte MergeMode;
        public byte PixelSnapH;
        public byte OversampleH;

        public byte OversampleV;

        public ushort EllipsisChar;

        public float SizePixels;



        public unsafe ushort* GlyphRanges;

        public unsafe ushort* GlyphExcludeRanges;







        public Vec2 GlyphOffset;

        public float GlyphMinAdvanceX;

        public float GlyphMaxAdvanceX;

        public float GlyphExtraAdvanceX;

        public uint FontNo;

        public uint FontLoaderFlags;

        public float RasterizerMultiply;

        public float RasterizerDensity;

        public float ExtraSizeScale;

        public ImFontFlags Flags;

        public unsafe ImFont* DstFont;

        public nint FontLoader;

        public unsafe void* FontLoaderData;

        /// <summary>
        /// Builds a config with the non-zero defaults set; every field not listed stays zero or
        /// null.
        /// </summary>
        public static ImFontConfig CreateDefaultInstance()
        {
            // With FontDataOwnedByAtlas set to 1 the atlas takes over the font data buffer. A
            // GlyphMaxAdvanceX of float.MaxValue puts no upper limit on advances. The multipliers
            // and scale start at 1, so they change nothing until set.
            return new ImFontConfig
            {

                FontDataOwnedByAtlas = 1,
                OversampleH = 0,
                OversampleV = 0,
                ExtraSizeScale = 1,
                GlyphMaxAdvanceX = float.MaxValue,
                RasterizerMultiply = 1,
                RasterizerDensity = 1,
                EllipsisChar = 0,
            };
        }
    }
}
namespace Quadavel
{
    /// <summary>
    /// Static entry points for the GUI. Most methods only forward to the native function and
    /// convert types on the way; Combo and its helpers are built here from smaller calls.
    /// </summary>
    public static class ImGui
    {
        /// <summary>
        /// Destroys the context before freeing the native strings, because the context may still
        /// point at text assigned through NativeStrings.Assign, such as IniFilename. A zero handle
        /// passed to DestroyContext selects the current context.
        /// </summary>
        public static void Shutdown()
        {
            DestroyContext(IntPtr.Zero);
            NativeStrings.DeallocateAll();
        }

        public static unsafe bool Begin(string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
        {
            using var nativeName_s = Convert.AsNativeString(name);

            // Passing null for the open flag gives the window no close button. Any call to Begin
            // must be matched by End, whatever it returns.
            return NativeImports.ImGui_Begin(nativeName_s, null, flags) != 0;
        }

        /// <summary>
        /// Returns true only when the user picks an entry other than the current one. Clicking the
        /// entry that is already selected leaves currentItem unchanged and returns false.
        /// </summary>
        public static bool Combo(string label, ref int currentItem, string[] items, int popupMaxHeightInItems = -1)
        {
            string previewValue;

            // An index outside the array, such as -1, shows an empty preview instead of throwing.
            if (currentItem >= 0 && currentItem < items.Length)
                previewValue = items[currentItem];
            else
                previewValue = "";

            // -1 means no limit. Any other count caps the popup height before BeginCombo creates
            // the popup window.
            if (popupMaxHeightInItems != -1)
                LimitNextPopupHeight(popupMaxHeightInItems);

            bool opened = BeginCombo(label, previewValue);

            // EndCombo is only valid after BeginCombo has returned true, so a closed combo returns
            // here without it.
            if (!opened)
                return false;

            int newItem = PickComboItem(currentItem, items);

            EndCombo();

            // The ID is read right after EndCombo and marked as edited only when the selection
            // really changes.
            if (newItem == currentItem)
                return false;

            currentItem = newItem;
            MarkItemEdited(GetItemID());

            return true;
        }

        /// <summary>
        /// Sets only a maximum height, so width stays unbounded. Example: font size 13,
        /// ItemSpacing.Y 4, WindowPadding.Y 8 and 5 items gives (13+4)*5 - 4 + 16 = 97 pixels. The
        /// spacing after the last item is taken back off and padding is added at top and bottom.
        /// </summary>
        private static void LimitNextPopupHeight(int itemCount)
        {
            ImGuiStylePtr style = GetStyle();

            float height =
                (GetFontSize() + style.ItemSpacing.Y) * itemCount
                - style.ItemSpacing.Y
                + style.WindowPadding.Y * 2;

            SetNextWindowSizeConstraints(
                default,
                new Vec2(float.MaxValue, height));
        }

        /// <summary>
        /// Draws only the rows the clipper reports as visible and returns the index of the last row
        /// clicked this frame, or currentItem if none was clicked.
        /// </summary>
        private static unsafe int PickComboItem(int currentItem, string[] items)
        {
            // The clipper lives on the stack and its address goes to native code, so it must not
            // be used after this method returns. ItemsCount and Ctx are set by hand before Begin.
            var clipper = new ImGuiListClipper();
            clipper.ItemsCount = -1;
            clipper.Ctx = GetCurrentContext();

            var clipperPtr = new ImGuiListClipperPtr(&clipper);

            clipperPtr.Begin(items.Length);
            // Forces the current row into the visible range even when it is scrolled away, so
            // SetItemDefaultFocus can apply to it.
            clipperPtr.IncludeItemByIndex(currentItem);

            int result = currentItem;

            // Step may return several ranges in one frame; the inner loop draws each range in
            // turn.
            while (clipperPtr.Step())
            {
                for (int i = clipperPtr.DisplayStart; i < clipperPtr.DisplayEnd; i++)
                    if (ComboItem(items[i], i, i == currentItem))
                        result = i;
            }

            return result;
        }

        /// <summary>
        /// Pushing the index as an ID for the scope of the block keeps rows with the same text from
        /// clashing.
        /// </summary>
        private static bool ComboItem(string text, int index, bool selected)
        {
            using (Scopes.Id(index))
            {
                bool clicked = Selectable(text, selected);

                // Only the selected row asks for default focus, so keyboard navigation starts on
                // it when the popup opens.
                if (selected)
                    SetItemDefaultFocus();

                return clicked;
            }
        }
        public static unsafe nint CreateContext(ImFontAtlasPtr shared_font_atlas = default)
        {
            return NativeImports.ImGui_CreateContext(shared_font_atlas);
        }

        public static void DestroyContext(nint ctx)
        {
            NativeImports.ImGui_DestroyContext(ctx);
        }

        public static nint GetCurrentContext()
        {
            return NativeImports.ImGui_GetCurrentContext();
        }

        public static void SetCurrentContext(nint ctx)
        {
            NativeImports.ImGui_SetCurrentContext(ctx);
        }

        public static unsafe ImGuiIOPtr GetIO()
        {
            return NativeImports.ImGui_GetIO();
        }

        public static unsafe ImGuiPlatformIOPtr GetPlatformIO()
        {
            return NativeImports.ImGui_GetPlatformIO();
        }

        public static unsafe ImGuiStylePtr GetStyle()
        {
            return NativeImports.ImGui_GetStyle();
        }

        public static void NewFrame()
        {
            NativeImports.ImGui_NewFrame();
        }

        public static void Render()
        {
            NativeImports.ImGui_Render();
        }

        public static unsafe ImDrawDataPtr GetDrawData()
        {
            return NativeImports.ImGui_GetDrawData();
        }

        public static unsafe void StyleColorsDark(ImGuiStylePtr dst = default)
        {
            NativeImports.ImGui_StyleColorsDark(dst);
        }

        public static void End()
        {
            NativeImports.ImGui_End();
        }

        public static void SetNextWindowPos(Vec2 pos, ImGuiCond cond = ImGuiCond.None, Vec2 pivot = default)
        {
            NativeImports.ImGui_SetNextWindowPosEx(pos, cond, pivot);
        }

        public static void SetNextWindowSize(Vec2 size, ImGuiCond cond = ImGuiCond.None)
        {
            NativeImports.ImGui_SetNextWindowSize(size, cond);
        }

        public static unsafe void SetNextWindowSizeConstraints(Vec2 size_min, Vec2 size_max, nint custom_callback = default, nint custom_callback_data = default)
        {
            // A zero callback data handle becomes a null pointer.
            NativeImports.ImGui_SetNextWindowSizeConstraints(size_min, size_max, custom_callback, custom_callback_data.ToPointer());
        }

        public static unsafe void PushFont(ImFontPtr font, float font_size_base_unscaled)
        {
            NativeImports.ImGui_PushFontFloat(font, font_size_base_unscaled);
        }

        public static void PopFont()
        {
            NativeImports.ImGui_PopFont();
        }

        public static float GetFontSize()
        {
            return NativeImports.ImGui_GetFontSize();
        }

        public static void PushStyleColor(ImGuiCol idx, Vec4 col)
        {
            NativeImports.ImGui_PushStyleColorImVec4(idx, col);
        }

        public static void PopStyleColor(int count = 1)
        {
            NativeImports.ImGui_PopStyleColorEx(count);
        }

        public static void PushStyleVar(ImGuiStyleVar idx, float val)
        {
            NativeImports.ImGui_PushStyleVar(idx, val);
        }

        public static void PushStyleVar(ImGuiStyleVar idx, Vec2 val)
        {
            NativeImports.ImGui_PushStyleVarImVec2(idx, val);
        }

        public static void PopStyleVar(int count = 1)
        {
            NativeImports.ImGui_PopStyleVarEx(count);
        }

        public static void SetNextItemWidth(float item_width)
        {
            NativeImports.ImGui_SetNextItemWidth(item_width);
        }

        public static Vec2 GetCursorPos()
        {
            return NativeImports.ImGui_GetCursorPos();
        }

        public static float GetCursorPosY()
        {
            return NativeImports.ImGui_GetCursorPosY();
        }

        public static void SetCursorPos(Vec2 local_pos)
        {
            NativeImports.ImGui_SetCursorPos(local_pos);
        }

        public static void SameLine(float offset_from_start_x = 0.0f, float spacing = -1.0f)
        {
            NativeImports.ImGui_SameLineEx(offset_from_start_x, spacing);
        }

        public static void Dummy(Vec2 size)
        {
            NativeImports.ImGui_Dummy(size);
        }

        public static void PushID(int int_id)
        {
            NativeImports.ImGui_PushIDInt(int_id);
        }

        public static void PopID()
        {
            NativeImports.ImGui_PopID();
        }

        public static unsafe void Text(string fmt)
        {
            using var nativeFmt_s = Convert.AsNativeString(fmt);

            NativeImports.ImGui_Text(nativeFmt_s);
            // The hook runs after the native call so that the native side's last item is this
            // text. A null end means the text runs up to the terminator of the native buffer.
            UiSnapshotHooks.OnTextSubmitted(nativeFmt_s, null);
        }

        public static unsafe void TextDisabled(string fmt)
        {
            using var nativeFmt_s = Convert.AsNativeString(fmt);

            NativeImports.ImGui_TextDisabled(nativeFmt_s);
            UiSnapshotHooks.OnTextSubmitted(nativeFmt_s, null);
        }

        public static unsafe bool Button(string label, Vec2 size = default)
        {
            using var nativeLabel_s = Convert.AsNativeString(label);

            return NativeImports.ImGui_ButtonEx(nativeLabel_s, size) != 0;
        }

        public static unsafe bool Checkbox(string label, ref bool v)
        {
            using var nativeLabel_s = Convert.AsNativeString(label);

            // The native checkbox toggles the byte in place when clicked, and the byte is then
            // copied back into v.
            byte nativeV = (byte)(v ? 1 : 0);

            byte ret = NativeImports.ImGui_Checkbox(nativeLabel_s, &nativeV);


            v = nativeV != 0;

            // The return value is the native result, which is separate from the new value written
            // to v.
            return ret != 0;
        }

        public static unsafe bool BeginCombo(string label, string preview_value, ImGuiComboFlags flags = ImGuiComboFlags.None)
        {
            using var nativeLabel_s = Convert.AsNativeString(label);
            using var nativePreview_s = Convert.AsNativeString(preview_value);

            byte ret = NativeImports.ImGui_BeginCombo(nativeLabel_s, nativePreview_s, flags);
            // Called before the native strings are disposed at the end of the method, and reports
            // whether the popup opened.
            UiSnapshotHooks.OnComboSubmitted(nativeLabel_s, nativePreview_s, ret != 0);
            return ret != 0;
        }

        public static void EndCombo()
        {
            NativeImports.ImGui_EndCombo();
        }

        public static unsafe bool Selectable(string label, bool selected = false, ImGuiSelectableFlags flags = ImGuiSelectableFlags.None, Vec2 size = default)
        {
            using var nativeLabel_s = Convert.AsNativeString(label);

            byte ret = NativeImports.ImGui_SelectableEx(nativeLabel_s, Convert.AsNativeByte(selected), flags, size);
            // Only selected entries are reported, and only while snapshots are enabled.
            UiSnapshotHooks.OnSelectableSubmitted(selected);
            return ret != 0;
        }

        public static unsafe void SetTooltip(string fmt)
        {
            using var nativeFmt_s = Convert.AsNativeString(fmt);

            NativeImports.ImGui_SetTooltip(nativeFmt_s);
        }

        public static void SetItemDefaultFocus()
        {
            NativeImports.ImGui_SetItemDefaultFocus();
        }

        public static bool IsItemHovered(ImGuiHoveredFlags flags = ImGuiHoveredFlags.None)
        {
            return NativeImports.ImGui_IsItemHovered(flags) != 0;
        }

        public static uint GetItemID()
        {
            return NativeImports.ImGui_GetItemID();
        }

        public static unsafe ImDrawListPtr GetForegroundDrawList(ImGuiViewportPtr viewport = default)
        {
            return NativeImports.ImGui_GetForegroundDrawListEx(viewport);
        }

        public static int GetFrameCount()
        {
            return NativeImports.ImGui_GetFrameCount();
        }

        public static ImGuiMouseCursor GetMouseCursor()
        {
            return NativeImports.ImGui_GetMouseCursor();
        }

        public static void UpdatePlatformWindows()
        {
            NativeImports.ImGui_UpdatePlatformWindows();
        }

        public static unsafe void RenderPlatformWindowsDefault(nint platform_render_arg = default, nint renderer_render_arg = default)
        {
            NativeImports.ImGui_RenderPlatformWindowsDefaultEx(platform_render_arg.ToPointer(), renderer_render_arg.ToPointer());
        }

        public static void DestroyPlatformWindows()
        {
            NativeImports.ImGui_DestroyPlatformWindows();
        }

        public static void MarkItemEdited(uint id)
        {
            NativeImports.ImGui_MarkItemEdited(id);
        }

        public static void BeginUiSnapshot()
        {
            NativeImports.ImGui_BeginUiSnapshot();
        }

        /// <summary>
        /// The elements stay in native memory returned by the capture. The returned view copies the
        /// vector's size and data pointer at this moment and reads each element with a stride equal
        /// to the managed UiWindowSnapshot size.
        /// </summary>
        public static unsafe ImPtrVector<UiWindowSnapshotPtr> CaptureWindowSnapshot()
        {
            ImVector* snapshot = NativeImports.ImGui_CaptureWindowSnapshot();

            return new ImPtrVector<UiWindowSnapshotPtr>(snapshot, System.Runtime.CompilerServices.Unsafe.SizeOf<UiWindowSnapshot>());
        }

        /// <summary>
        /// Releases a native snapshot vector; elements already read from it must not be used
        /// afterwards.
        /// </summary>
        public static unsafe void DestroyWindowSnapshot(ImVector_UiWindowSnapshotPtr snapshot)
        {
            NativeImports.ImGui_DestroyWindowSnapshot(snapshot);
        }

        /// <summary>
        /// Same as the window capture, but the stride is the size of UiItemSnapshot.
        /// </summary>
        public static unsafe ImPtrVector<UiItemSnapshotPtr> CaptureItemSnapshot()
        {
            ImVector* snapshot = NativeImports.ImGui_CaptureItemSnapshot();

            return new ImPtrVector<UiItemSnapshotPtr>(snapshot, System.Runtime.CompilerServices.Unsafe.SizeOf<UiItemSnapshot>());
        }

        public static unsafe void DestroyItemSnapshot(ImVector_UiItemSnapshotPtr snapshot)
        {
            NativeImports.ImGui_DestroyItemSnapshot(snapshot);
        }


    }
}
namespace Quadavel
{
    public partial struct ImGuiIOPtr
    {
        public unsafe ImGuiIO* NativePtr { get; }

        public unsafe ImGuiIOPtr(ImGuiIO* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImGuiIOPtr(ImGuiIO* nativePtr) => new(nativePtr);

        /// <summary>
        /// Allows the wrapper to be passed directly where NativeImports expects ImGuiIO*, as the
        /// event methods below do with this.
        /// </summary>
        public static unsafe implicit operator ImGuiIO*(ImGuiIOPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}

namespace Quadavel
{
    public partial struct ImGuiIOPtr
    {
        public unsafe string IniFilename
        {
            // Write-only: NativeStrings.Assign stores a native copy of the string in the field,
            // and Shutdown frees those copies after the context is gone.
            set => NativeStrings.Assign(ref NativePtr->IniFilename, value);
        }

        public unsafe ImFontAtlasPtr Fonts
        {
            get => new ImFontAtlasPtr(NativePtr->Fonts);
        }

        public unsafe string BackendRendererName
        {
            set => NativeStrings.Assign(ref NativePtr->BackendRendererName, value);
        }

        public unsafe void AddKeyEvent(ImGuiKey key, bool down)
        {
            // Events are passed to native code as soon as they are called; down is sent as a 0/1
            // byte.
            NativeImports.ImGuiIO_AddKeyEvent(this, key, Convert.AsNativeByte(down));
        }

        public unsafe void AddMousePosEvent(float x, float y)
        {
            NativeImports.ImGuiIO_AddMousePosEvent(this, x, y);
        }

        public unsafe void AddMouseButtonEvent(int button, bool down)
        {
            NativeImports.ImGuiIO_AddMouseButtonEvent(this, button, Convert.AsNativeByte(down));
        }

        public unsafe void AddMouseWheelEvent(float wheel_x, float wheel_y)
        {
            NativeImports.ImGuiIO_AddMouseWheelEvent(this, wheel_x, wheel_y);
        }

        public unsafe void AddInputCharacterUTF16(ushort c)
        {
            NativeImports.ImGuiIO_AddInputCharacterUTF16(this, c);
        }
    }
}
namespace Quadavel
{
    public partial struct ImDrawCmdPtr
    {
        public unsafe ImDrawCmd* NativePtr { get; }

        public static unsafe implicit operator ImDrawCmd*(ImDrawCmdPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}

namespace Quadavel
{
    public partial struct ImDrawCmdPtr
    {
        public unsafe uint GetTexID()
        {
            return NativeImports.ImDrawCmd_GetTexID(this);
        }
    }
}
namespace Quadavel
{



    /// <summary>
    /// Wraps a native draw list. The buffer properties build views over its vectors, and the Add
    /// methods append shapes or text to it through native calls.
    /// </summary>
    public struct ImDrawListPtr
    {
        public unsafe ImDrawList* NativePtr { get; }

        public unsafe ImDrawListPtr(ImDrawList* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImDrawListPtr(ImDrawList* nativePtr) => new(nativePtr);

        public static unsafe implicit operator ImDrawList*(ImDrawListPtr wrappedPtr) => wrappedPtr.NativePtr;

        public unsafe ImPtrVector<ImDrawCmdPtr> CmdBuffer
        {
            // Commands are exposed as pointer wrappers spaced ImDrawCmd bytes apart, so each
            // element refers to the native command itself, not a copy.
            get => new ImPtrVector<ImDrawCmdPtr>(NativePtr->CmdBuffer, System.Runtime.CompilerServices.Unsafe.SizeOf<ImDrawCmd>());
        }

        public unsafe ImVector<ImDrawIdx> IdxBuffer
        {
            // Indices are read as plain values through a span over the native index array.
            get => new ImVector<ImDrawIdx>(NativePtr->IdxBuffer);
        }

        public unsafe ImPtrVector<ImDrawVertPtr> VtxBuffer
        {
            get => new ImPtrVector<ImDrawVertPtr>(NativePtr->VtxBuffer, System.Runtime.CompilerServices.Unsafe.SizeOf<ImDrawVert>());
        }

        public unsafe void AddLine(Vec2 p1, Vec2 p2, uint col, float thickness = 1.0f, ImDrawFlags flags = ImDrawFlags.None)
        {
            NativeImports.ImDrawList_AddLineEx(this, p1, p2, col, thickness, flags);
        }

        public unsafe void AddRectFilled(Vec2 p_min, Vec2 p_max, uint col, float rounding = 0.0f, ImDrawFlags flags = ImDrawFlags.None)
        {
            NativeImports.ImDrawList_AddRectFilledEx(this, p_min, p_max, col, rounding, flags);
        }

        public unsafe void AddText(ImFontPtr font, float font_size, Vec2 pos, uint col, string text_begin, string? text_end = null, float wrap_width = 0.0f, Vec4Ptr cpu_fine_clip_rect = default)
        {
            // Worked example: for text_begin "héllo" and text_end "lo", the drawn prefix "hél" is
            // 4 UTF-8 bytes because é takes 2, so the end pointer is the buffer start plus 4. The
            // buffer lives until the method returns, which is after the native draw call.
            using var nativetext_begin_s = Convert.AsNativeString(text_begin);
            // text_end is the tail of text_begin that is not drawn, so its pointer lies in text_begin's own buffer.
            byte* nativetext_end = text_end is null ? null : (byte*)nativetext_begin_s + System.Text.Encoding.UTF8.GetByteCount(text_begin.AsSpan(0, text_begin.Length - text_end.Length));

            NativeImports.ImDrawList_AddTextImFontPtrEx(this, font, font_size, pos, col, nativetext_begin_s, nativetext_end, wrap_width, cpu_fine_clip_rect);
        }
    }
}
namespace Quadavel
{

    /// <summary>
    /// Plain pointer wrapper; a default value holds a null font pointer.
    /// </summary>
    public struct ImFontPtr
    {
        public unsafe ImFont* NativePtr { get; }

        public unsafe ImFontPtr(ImFont* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImFontPtr(ImFont* nativePtr) => new(nativePtr);

        public static unsafe implicit operator ImFont*(ImFontPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}
namespace Quadavel
{
    /// <summary>
    /// Fonts are added through the native atlas; the returned ImFontPtr points at the font the
    /// atlas created.
    /// </summary>
    public struct ImFontAtlasPtr
    {
        public unsafe ImFontAtlas* NativePtr { get; }

        public unsafe ImFontAtlasPtr(ImFontAtlas* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImFontAtlas*(ImFontAtlasPtr wrappedPtr) => wrappedPtr.NativePtr;

        public unsafe ImFontPtr AddFontDefaultVector(ImFontConfigPtr font_cfg = default)
        {
            return NativeImports.ImFontAtlas_AddFontDefaultVector(this, font_cfg);
        }

        public unsafe ImFontPtr AddFontFromMemoryTTF(nint font_data, int font_data_size, float size_pixels = 0.0f, ImFontConfigPtr font_cfg = default, nint glyph_ranges = default)
        {
            // Default handles become null pointers, so a zero glyph_ranges and a default font_cfg
            // pass null to native code.
            return NativeImports.ImFontAtlas_AddFontFromMemoryTTF(this, font_data.ToPointer(), font_data_size, size_pixels, font_cfg, (ushort*)glyph_ranges.ToPointer());
        }
    }
}
namespace Quadavel
{
    public partial struct ImFontConfigPtr
    {
        public unsafe ImFontConfig* NativePtr { get; }

        public unsafe ImFontConfigPtr(ImFontConfig* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImFontConfig*(ImFontConfigPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}
namespace Quadavel
{
    public partial struct ImGuiListClipperPtr
    {
        /// <summary>
        /// Wraps a clipper that PickComboItem keeps on the stack; the wrapper holds the address
        /// only while that method runs.
        /// </summary>
        public unsafe ImGuiListClipper* NativePtr { get; }

        public unsafe ImGuiListClipperPtr(ImGuiListClipper* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImGuiListClipper*(ImGuiListClipperPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}

namespace Quadavel
{
    public partial struct ImGuiListClipperPtr
    {
        public unsafe void Begin(int items_count, float items_height = -1.0f)
        {
            NativeImports.ImGuiListClipper_Begin(this, items_count, items_height);
        }

        /// <summary>
        /// Returns true while there is another range of rows to draw; DisplayStart and DisplayEnd
        /// then describe that range.
        /// </summary>
        public unsafe bool Step()
        {
            return NativeImports.ImGuiListClipper_Step(this) != 0;
        }

        public unsafe void IncludeItemByIndex(int item_index)
        {
            NativeImports.ImGuiListClipper_IncludeItemByIndex(this, item_index);
        }
    }
}
namespace Quadavel
{
    public partial struct ImGuiPlatformIOPtr
    {
        public unsafe ImGuiPlatformIO* NativePtr { get; }

        public unsafe ImGuiPlatformIOPtr(ImGuiPlatformIO* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImGuiPlatformIOPtr(ImGuiPlatformIO* nativePtr) => new(nativePtr);
    }
}

namespace Quadavel
{
    public partial struct ImGuiPlatformIOPtr
    {
        /// <summary>
        /// Like the other ImVector properties, each read copies the current native vector header.
        /// </summary>
        public unsafe ImVector<ImTextureDataPtr> Textures
        {
            get => new ImVector<ImTextureDataPtr>(NativePtr->Textures);
        }

        public unsafe ImVector<ImGuiViewportPtr> Viewports
        {
            get => new ImVector<ImGuiViewportPtr>(NativePtr->Viewports);
        }
    }
}
namespace Quadavel
{
    public partial struct ImGuiStylePtr
    {
        public unsafe ImGuiStyle* NativePtr { get; }

        public unsafe ImGuiStylePtr(ImGuiStyle* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImGuiStylePtr(ImGuiStyle* nativePtr) => new(nativePtr);

        public static unsafe implicit operator ImGuiStyle*(ImGuiStylePtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}
namespace Quadavel
{
    public partial struct ImGuiViewportPtr
    {
        public unsafe ImGuiViewport* NativePtr { get; }

        public static unsafe implicit operator ImGuiViewport*(ImGuiViewportPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}

namespace Quadavel
{
    public partial struct ImGuiViewportPtr
    {
        public unsafe ImDrawDataPtr DrawData
        {
            // Converted to ImDrawDataPtr by its implicit operator from ImDrawData*.
            get => NativePtr->DrawData;
        }

        public unsafe nint PlatformUserData
        {
            // Stores an opaque handle in the viewport's void* field and reads it back unchanged as
            // nint.
            get => (nint)NativePtr->PlatformUserData;
            set => NativePtr->PlatformUserData = (void*)value;
        }

        public unsafe nint PlatformHandle
        {
            set => NativePtr->PlatformHandle = (void*)value;
        }
    }
}
namespace Quadavel
{



    public partial struct ImTextureRectPtr
    {
        public unsafe ImTextureRect* NativePtr { get; }
    }
}
namespace Quadavel
{
    public struct ImVector_UiItemSnapshotPtr
    {
        public unsafe ImVector_UiItemSnapshot* NativePtr { get; }

        public unsafe ImVector_UiItemSnapshotPtr(ImVector_UiItemSnapshot* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImVector_UiItemSnapshot*(ImVector_UiItemSnapshotPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}
namespace Quadavel
{
    public struct ImVector_UiWindowSnapshotPtr
    {
        public unsafe ImVector_UiWindowSnapshot* NativePtr { get; }

        public unsafe ImVector_UiWindowSnapshotPtr(ImVector_UiWindowSnapshot* nativePtr) => NativePtr = nativePtr;

        public static unsafe implicit operator ImVector_UiWindowSnapshot*(ImVector_UiWindowSnapshotPtr wrappedPtr) => wrappedPtr.NativePtr;
    }
}
namespace Quadavel
{



    public partial struct UiItemSnapshotPtr
    {
        public unsafe UiItemSnapshot* NativePtr { get; }
    }
}
namespace Quadavel
{



    public partial struct UiWindowSnapshotPtr
    {
        public unsafe UiWindowSnapshot* NativePtr { get; }
    }
}
namespace Quadavel
{
    /// <summary>
    /// Read-only view over a native vector whose elements are exposed as pointer wrappers rather
    /// than copied values. It copies size, capacity and data pointer when built, so later changes
    /// to the native vector are not reflected.
    /// </summary>
    public readonly unsafe struct ImPtrVector<TPointerType> : IEnumerable<TPointerType>
    {
        /// <summary>
        /// Distance in bytes between elements, taken from the element type's managed size.
        /// </summary>
        private readonly int _stride;

        private readonly int _size;

        private readonly int _capacity;

        private readonly nint _data;

        /// <summary>
        /// Address of the native vector header, set only by the pointer constructor and null
        /// otherwise.
        /// </summary>
        private readonly ImVector* _nativeData;

        public int Size
        {
            get => _size;
        }

        public IntPtr Data
        {
            get => _data;
        }

        public unsafe TPointerType this[int index]
        {
            get
            {
                // The element address is computed from the data pointer with no bounds check, and
                // the wrapper is then read from the local that holds this address. The returned
                // wrapper therefore points at element index, which relies on the wrapper starting
                // with that single pointer field.
                var startPtr = (byte*)Data + index * _stride;
                return System.Runtime.CompilerServices.Unsafe.Read<TPointerType>(&startPtr);
            }
        }

        public ImVector* NativeData
        {
            get => _nativeData;
        }

        /// <summary>
        /// Built from a header value, so no header address is recorded and NativeData stays null.
        /// </summary>
        public ImPtrVector(in ImVector vector, int stride) : this(vector.Size, vector.Capacity, vector.Data, stride)
        {
        }

        public unsafe ImPtrVector(ImVector* vector, int stride) : this(vector->Size, vector->Capacity, vector->Data, stride)
        {
            _nativeData = vector;
        }

        public ImPtrVector(int size, int capacity, IntPtr data, int stride)
        {
            _size = size;
            _capacity = capacity;
            _data = data;
            _stride = stride;
            _nativeData = null;
        }

        /// <summary>
        /// Elements are produced lazily, one per index from 0 to Size-1; each is a wrapper pointing
        /// into native memory.
        /// </summary>
        public IEnumerator<TPointerType> GetEnumerator()
        {
            foreach (var indexInt in Enumerable.Range(0, Size))
            {
                yield return this[indexInt];
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
namespace Quadavel
{
    /// <summary>
    /// Mirror of the native vector header with size, capacity and data pointer. Because
    /// ImVector&lt;T&gt; reads it straight from a native pointer, its field order must match the
    /// native layout.
    /// </summary>
    public readonly struct ImVector
    {
        public readonly int Size;

        public readonly int Capacity;

        public readonly nint Data;

        /// <summary>
        /// Views the first Size elements at Data as T, with no copy.
        /// </summary>
        public Span<T> AsSpan<T>()
        {
            return Data.AsSpan<T>(Size);
        }
    }
}
namespace Quadavel
{
    public readonly struct ImVector<T> : IEnumerable<T>
    {
        private readonly ImVector _vector;

        public int Size
        {
            get => _vector.Size;
        }

        public IntPtr Data
        {
            get => _vector.Data;
        }

        /// <summary>
        /// Returns a reference into native memory through the span, so writes go straight to the
        /// native element.
        /// </summary>
        public ref T this[int index]
        {
            get
            {
                Span<T> span = AsSpan();
                return ref span[index];
            }
        }

        public ImVector(in ImVector vector)
        {
            _vector = vector;
        }

        public unsafe ImVector(in ImVector* vectorPtr)
        {
            // Copies the header at construction, so the view keeps the size it had at that time.
            _vector = *vectorPtr;
        }

        public Span<T> AsSpan() => _vector.AsSpan<T>();

        /// <summary>
        /// Copies all elements into an array first, so enumeration sees a snapshot and is not
        /// affected by later native changes.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            IEnumerable<T> enumerable = _vector.AsSpan<T>().ToArray();
            return enumerable.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
namespace Quadavel
{

    public static class ImVectorNative
    {
        /// <summary>
        /// Frees a buffer that must have come from the HGlobal allocator and resets size and
        /// capacity to zero. When data is already null nothing happens, and size and capacity keep
        /// their values.
        /// </summary>
        public static unsafe void Clear<T>(ref int size, ref int capacity, ref T* data) where T : unmanaged
        {
            if (data != null)
            {
                Marshal.FreeHGlobal((nint)data);
                size = capacity = 0;
                data = null;
            }
        }
    }
}
namespace Quadavel
{
    /// <summary>
    /// Global switch and relay for UI snapshot reporting; the ImGui wrappers call these after their
    /// native calls, and nothing is sent while IsEnabled is false.
    /// </summary>
    internal static class UiSnapshotHooks
    {
        /// <summary>
        /// A single static flag shared by all contexts and threads; it is false until set.
        /// </summary>
        public static bool IsEnabled { get; set; }

        /// <summary>
        /// Marks the last item as selected only when it was submitted as selected; unselected
        /// entries send nothing.
        /// </summary>
        public static void OnSelectableSubmitted(bool selected)
        {
            if (IsEnabled && selected)
            {
                NativeImports.ImGui_SetLastItemSnapshotSelected();
            }
        }

        public static unsafe void OnTextSubmitted(byte* text, byte* textEnd)
        {
            if (IsEnabled)
            {
                NativeImports.ImGui_ReportLastTextItem(text, textEnd);
            }
        }

        /// <summary>
        /// Passes the label and preview buffers along with the open state as a 0/1 byte.
        /// </summary>
        public static unsafe void OnComboSubmitted(byte* label, byte* previewValue, bool opened)
        {
            if (IsEnabled)
            {
                NativeImports.ImGui_ReportLastComboItem(label, previewValue, Convert.AsNativeByte(opened));
            }
        }
    }
}
namespace Quadavel
{

    /// <summary>
    /// Registers the resolver for the native library when the assembly loads.
    /// </summary>
    internal static class NativeLibraryRegistration
    {
        /// <summary>
        /// The runtime calls a module initializer before any other code in this assembly runs, so
        /// the resolver is in place before the first NativeImports call.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Run()
        {
            Register();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private static void Register() => PlatformSupport.NativeLibraryLayout.RegisterResolver(typeof(NativeLibraryRegistration).Assembly);
    }
}
