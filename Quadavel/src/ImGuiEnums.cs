namespace Quadavel;

// Values as in stubs/cimgui/cimgui.h. The native side has no options for the flag sets that hold
// only None.

public enum ImGuiWindowFlags { None = 0 }

public enum ImGuiChildFlags { None = 0 }

/// <summary>
/// Windows are never moved or resized by the user, so every condition acts alike.
/// </summary>
public enum ImGuiCond { None = 0 }

public enum ImGuiComboFlags { None = 0 }

public enum ImGuiSelectableFlags { None = 0 }

public enum ImGuiHoveredFlags { None = 0 }

public enum ImFontFlags { None = 0 }

[System.Flags]
public enum ImGuiConfigFlags
{
    None = 0,
    ViewportsEnable = 1 << 10,
}

[System.Flags]
public enum ImGuiBackendFlags
{
    None = 0,
    RendererHasVtxOffset = 1 << 3,
    RendererHasTextures = 1 << 4,
}

[System.Flags]
public enum ImGuiViewportFlags
{
    None = 0,
    NoDecoration = 1 << 3,
    NoRendererClear = 1 << 8,
    TopMost = 1 << 10,
}

public enum ImGuiMouseCursor
{
    None = -1,
    Arrow,
    TextInput,
    ResizeAll,
    ResizeNS,
    ResizeEW,
    ResizeNESW,
    ResizeNWSE,
    Hand,
    NotAllowed,
}

public enum ImTextureStatus { Ok, Destroyed, WantCreate, WantUpdates, WantDestroy }

public enum ImTextureFormat { RGBA32 }

/// <summary>
/// Holds no members: a value is passed as its index in stubs/cimgui/cimgui.h, e.g.
/// (ImGuiCol)0 for ImGuiCol_Text.
/// </summary>
public enum ImGuiCol { }

/// <summary>
/// Holds no members: a value is passed as its index in stubs/cimgui/cimgui.h.
/// ImGuiStyleVar_Alpha (0) takes a float, the others a Vec2.
/// </summary>
public enum ImGuiStyleVar { }

/// <summary>
/// The native side drops key events, so these values are this side's alone. Letters, digits and
/// function keys run in order, so a key mapper can count through them.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public enum ImGuiKey
{
    None = 0,
    Tab = 512, LeftArrow, RightArrow, UpArrow, DownArrow, PageUp, PageDown, Home, End, Insert, Delete,
    Backspace, Space, Enter, Escape,
    LeftCtrl, LeftShift, LeftAlt, LeftSuper, RightCtrl, RightShift, RightAlt, RightSuper, Menu,
    _0, _1, _2, _3, _4, _5, _6, _7, _8, _9,
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    ModCtrl = 1 << 12,
    ModShift = 1 << 13,
    ModAlt = 1 << 14,
    ModSuper = 1 << 15,
}
