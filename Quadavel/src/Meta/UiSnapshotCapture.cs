/*
 * Turns the native UI snapshot into managed data. Begin enables the snapshot hooks and starts
 * collection. Capture then asks the native side for window and item vectors, copies every entry,
 * including its strings and ID stack, into immutable records, and frees both vectors in finally
 * whether or not the copying succeeded. All reads of native memory happen inside the try, so
 * nothing is read from the vectors after the destroy calls.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Quadavel.Meta;

public static class UiSnapshotCapture
{
    public static void Begin()
    {
        // Set before BeginUiSnapshot so the hooks are already on when collection starts.
        UiSnapshotHooks.IsEnabled = true;

        ImGui.BeginUiSnapshot();
    }

    public static unsafe UiFrameSnapshot Capture()
    {
        ImPtrVector<UiWindowSnapshotPtr> windows = ImGui.CaptureWindowSnapshot();
        ImPtrVector<UiItemSnapshotPtr> items = ImGui.CaptureItemSnapshot();

        try
        {
            return new UiFrameSnapshot(
                ImGui.GetFrameCount(),
                CopyWindows(windows),
                CopyItems(items));
        }
        finally
        {
            // Runs even if a copy throws. The vectors are rewrapped from their NativeData pointers
            // because the destroy calls take the vector pointer types rather than ImPtrVector.
            ImGui.DestroyWindowSnapshot(new ImVector_UiWindowSnapshotPtr((ImVector_UiWindowSnapshot*)windows.NativeData));
            ImGui.DestroyItemSnapshot(new ImVector_UiItemSnapshotPtr((ImVector_UiItemSnapshot*)items.NativeData));
        }
    }

    /// <summary>
    /// ToArray builds a new array that nothing else refers to, and AsImmutableArray wraps that
    /// array without copying it again.
    /// </summary>
    private static ImmutableArray<UiWindowSnapshot> CopyWindows(ImPtrVector<UiWindowSnapshotPtr> windows)
        => ImmutableCollectionsMarshal.AsImmutableArray(windows.Select(CopyWindow).ToArray());

    private static unsafe UiWindowSnapshot CopyWindow(UiWindowSnapshotPtr window)
        => new(
            Id: window.Id,
            ParentWindowId: window.ParentWindowId,
            RootWindowId: window.RootWindowId,
            ViewportId: window.ViewportId,
            Pos: window.Pos,
            Size: window.Size,
            WindowFlags: window.WindowFlags,
            ChildFlags: window.ChildFlags,
            BeginOrderWithinContext: window.BeginOrderWithinContext,
            SubmittedThisFrame: window.SubmittedThisFrame,
            ContentVisible: window.ContentVisible,
            Focused: window.Focused,
            Hovered: window.Hovered,
            Collapsed: window.Collapsed,
            Name: ReadString(window.NativePtr->Name));

    private static ImmutableArray<UiItemSnapshot> CopyItems(ImPtrVector<UiItemSnapshotPtr> items)
        => ImmutableCollectionsMarshal.AsImmutableArray(items.Select(CopyItem).ToArray());

    private static unsafe UiItemSnapshot CopyItem(UiItemSnapshotPtr item)
        => new(
            WindowId: item.WindowId,
            Id: item.Id,
            IdStack: CopyIds(item.NativePtr->IdStack, item.IdStackCount),
            Label: ReadString(item.NativePtr->Label),
            Name: ReadString(item.NativePtr->Name),
            Role: ReadString(item.NativePtr->Role),
            Action: ReadString(item.NativePtr->Action),
            Value: ReadString(item.NativePtr->Value),
            RectMin: item.RectMin,
            RectMax: item.RectMax,
            ItemFlags: item.ItemFlags,
            StatusFlags: item.StatusFlags,
            Visible: item.Visible,
            Hovered: item.Hovered,
            Active: item.Active,
            Focused: item.Focused,
            Disabled: item.Disabled,
            Openable: item.Openable,
            Open: item.Open,
            Checkable: item.Checkable,
            Checked: item.Checked,
            Selected: item.Selected,
            Inputable: item.Inputable,
            Edited: item.Edited,
            Deactivated: item.Deactivated,
            ToggledOpen: item.ToggledOpen,
            ToggledSelection: item.ToggledSelection);

    /// <summary>
    /// ImmutableArray.Create copies the span, so the result stays valid after the native snapshot
    /// is destroyed; a count of 0 gives an empty array, and a negative count throws from the span
    /// constructor.
    /// </summary>
    private static unsafe ImmutableArray<uint> CopyIds(uint* ids, int count)
        => ImmutableArray.Create(new ReadOnlySpan<uint>(ids, count));

    /// <summary>
    /// A null pointer becomes null rather than an empty string; otherwise the bytes are decoded as
    /// UTF-8 up to the first zero byte.
    /// </summary>
    private static unsafe string? ReadString(byte* value)
        => value == null ? null : PtrToStringUtf8((nint)value);

    private static string? PtrToStringUtf8(nint value)
        => Marshal.PtrToStringUTF8(value);
}
