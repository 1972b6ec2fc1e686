/*
 * Thin unsafe accessors over native Dear ImGui structs and two snapshot structs. Every property
 * dereferences NativePtr at the moment it is read or written, so nothing is cached and each read
 * sees the native memory as it is then. The wrapper must therefore point at live native memory for
 * as long as it is used. Byte-sized native flags become bool by comparing with zero, and raw
 * pointers become nint so callers can hold them without unsafe code.
 */
using Quadavel.Common.Numerics;

namespace Quadavel;

// The wrapper members the callers use, over the mirrors in ImGuiMirrors.cs.

public partial struct ImGuiIOPtr
{
    /// <summary>
    /// Setters here write straight into the native struct, so the new value is what native code
    /// sees on its next read. The IO members are the only writable ones in this file; every other
    /// wrapper here is read-only.
    /// </summary>
    public unsafe ImGuiConfigFlags ConfigFlags { get => NativePtr->ConfigFlags; set => NativePtr->ConfigFlags = value; }

    public unsafe ImGuiBackendFlags BackendFlags { get => NativePtr->BackendFlags; set => NativePtr->BackendFlags = value; }

    public unsafe Vec2 DisplaySize { get => NativePtr->DisplaySize; set => NativePtr->DisplaySize = value; }

    public unsafe Vec2 DisplayFramebufferScale { get => NativePtr->DisplayFramebufferScale; set => NativePtr->DisplayFramebufferScale = value; }

    public unsafe float DeltaTime { get => NativePtr->DeltaTime; set => NativePtr->DeltaTime = value; }
}

/// <summary>
/// Holds only the pointer, so a native vector of texture pointers can be read as these.
/// </summary>
public struct ImTextureDataPtr
{
    /// <summary>
    /// Every member below dereferences this pointer, so it must point at a live ImTextureData
    /// before any of them is used.
    /// </summary>
    public unsafe ImTextureData* NativePtr { get; }

    public unsafe ImTextureDataPtr(ImTextureData* nativePtr) => NativePtr = nativePtr;

    /// <summary>
    /// Lets a wrapper stand wherever a raw ImTextureData* is taken, and gives back the very pointer
    /// it was built from.
    /// </summary>
    public static unsafe implicit operator ImTextureData*(ImTextureDataPtr wrappedPtr) => wrappedPtr.NativePtr;

    public unsafe ImTextureStatus Status { get => NativePtr->Status; }

    public unsafe uint TexID { get => NativePtr->TexID; }

    /// <summary>
    /// The native pointer is returned as an integer, so callers can keep it without unsafe code;
    /// zero means the native field is null.
    /// </summary>
    public unsafe nint BackendUserData { get => (nint)NativePtr->BackendUserData; }

    public unsafe ImTextureFormat Format { get => NativePtr->Format; }

    public unsafe int Width { get => NativePtr->Width; }

    public unsafe int Height { get => NativePtr->Height; }

    public unsafe int UnusedFrames { get => NativePtr->UnusedFrames; }

    public unsafe int RefCount { get => NativePtr->RefCount; }

    /// <summary>
    /// The rectangles to upload when Status is WantUpdates.
    /// </summary>
    public unsafe ImPtrVector<ImTextureRectPtr> Updates
    {
        // The first argument is the address of the Updates field inside the native struct, not a
        // copy of it, and the second is the byte size of one ImTextureRect. A new ImPtrVector is
        // built on every read of this property.
        get => new ImPtrVector<ImTextureRectPtr>(&NativePtr->Updates, System.Runtime.CompilerServices.Unsafe.SizeOf<ImTextureRect>());
    }

    public unsafe nint GetPixels() => (nint)NativeImports.ImTextureData_GetPixels(this);

    public unsafe nint GetPixelsAt(int x, int y) => (nint)NativeImports.ImTextureData_GetPixelsAt(this, x, y);

    /// <summary>
    /// Status and TexID have no setters here; these two calls change them through the native
    /// functions rather than by writing the fields.
    /// </summary>
    public unsafe void SetTexID(uint tex_id) => NativeImports.ImTextureData_SetTexID(this, tex_id);

    public unsafe void SetStatus(ImTextureStatus status) => NativeImports.ImTextureData_SetStatus(this, status);
}

public partial struct ImTextureRectPtr
{
    /// <summary>
    /// Read-only fields of one rectangle taken from an ImTextureData's Updates.
    /// </summary>
    public unsafe int X { get => NativePtr->X; }

    public unsafe int Y { get => NativePtr->Y; }

    public unsafe int W { get => NativePtr->W; }

    public unsafe int H { get => NativePtr->H; }
}

public partial struct ImGuiViewportPtr
{
    public unsafe ImGuiViewportFlags Flags { get => NativePtr->Flags; }

    public unsafe Vec2 Pos { get => NativePtr->Pos; }

    public unsafe Vec2 Size { get => NativePtr->Size; }
}

public partial struct ImGuiStylePtr
{
    public unsafe Vec2 WindowPadding { get => NativePtr->WindowPadding; }

    public unsafe Vec2 ItemSpacing { get => NativePtr->ItemSpacing; }
}

public partial struct ImGuiListClipperPtr
{
    /// <summary>
    /// In Dear ImGui the clipper's range is half-open: for DisplayStart 10 and DisplayEnd 25, items
    /// 10 through 24 are the ones to submit.
    /// </summary>
    public unsafe int DisplayStart { get => NativePtr->DisplayStart; }

    public unsafe int DisplayEnd { get => NativePtr->DisplayEnd; }
}

public partial struct ImFontConfigPtr
{
    /// <summary>
    /// Lets a raw ImFontConfig* be assigned wherever an ImFontConfigPtr is expected, wrapping it
    /// through the constructor.
    /// </summary>
    public static unsafe implicit operator ImFontConfigPtr(ImFontConfig* nativePtr) => new(nativePtr);
}

public partial struct UiWindowSnapshotPtr
{
    public unsafe uint Id { get => NativePtr->Id; }
    public unsafe uint ParentWindowId { get => NativePtr->ParentWindowId; }
    public unsafe uint RootWindowId { get => NativePtr->RootWindowId; }
    public unsafe uint ViewportId { get => NativePtr->ViewportId; }
    public unsafe Vec2 Pos { get => NativePtr->Pos; }
    public unsafe Vec2 Size { get => NativePtr->Size; }
    public unsafe ImGuiWindowFlags WindowFlags { get => NativePtr->WindowFlags; }
    public unsafe ImGuiChildFlags ChildFlags { get => NativePtr->ChildFlags; }
    public unsafe int BeginOrderWithinContext { get => NativePtr->BeginOrderWithinContext; }
    /// <summary>
    /// Each native flag here is compared with zero, so any non-zero value, such as 1 or 255, reads
    /// as true.
    /// </summary>
    public unsafe bool SubmittedThisFrame { get => NativePtr->SubmittedThisFrame != 0; }
    public unsafe bool ContentVisible { get => NativePtr->ContentVisible != 0; }
    public unsafe bool Focused { get => NativePtr->Focused != 0; }
    public unsafe bool Hovered { get => NativePtr->Hovered != 0; }
    public unsafe bool Collapsed { get => NativePtr->Collapsed != 0; }
}

public partial struct UiItemSnapshotPtr
{
    public unsafe uint WindowId { get => NativePtr->WindowId; }
    public unsafe uint Id { get => NativePtr->Id; }
    public unsafe int IdStackCount { get => NativePtr->IdStackCount; }
    public unsafe Vec2 RectMin { get => NativePtr->RectMin; }
    public unsafe Vec2 RectMax { get => NativePtr->RectMax; }
    /// <summary>
    /// ItemFlags and StatusFlags stay raw ints rather than enums, so callers test their bits
    /// themselves.
    /// </summary>
    public unsafe int ItemFlags { get => NativePtr->ItemFlags; }
    public unsafe int StatusFlags { get => NativePtr->StatusFlags; }
    /// <summary>
    /// Same zero test as in the window snapshot: any non-zero native value reads as true.
    /// </summary>
    public unsafe bool Visible { get => NativePtr->Visible != 0; }
    public unsafe bool Hovered { get => NativePtr->Hovered != 0; }
    public unsafe bool Active { get => NativePtr->Active != 0; }
    public unsafe bool Focused { get => NativePtr->Focused != 0; }
    public unsafe bool Disabled { get => NativePtr->Disabled != 0; }
    public unsafe bool Openable { get => NativePtr->Openable != 0; }
    public unsafe bool Open { get => NativePtr->Open != 0; }
    public unsafe bool Checkable { get => NativePtr->Checkable != 0; }
    public unsafe bool Checked { get => NativePtr->Checked != 0; }
    public unsafe bool Selected { get => NativePtr->Selected != 0; }
    public unsafe bool Inputable { get => NativePtr->Inputable != 0; }
    public unsafe bool Edited { get => NativePtr->Edited != 0; }
    public unsafe bool Deactivated { get => NativePtr->Deactivated != 0; }
    public unsafe bool ToggledOpen { get => NativePtr->ToggledOpen != 0; }
    public unsafe bool ToggledSelection { get => NativePtr->ToggledSelection != 0; }
}
