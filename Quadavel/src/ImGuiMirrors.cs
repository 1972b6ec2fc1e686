using Quadavel.Common.Numerics;

namespace Quadavel;

// Native layouts, in the order of stubs/cimgui/cimgui.h. Each mirror holds the fields up to the
// last one the C# code uses, so it must only be reached through a native pointer.

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public unsafe partial struct ImGuiIO
{
    public ImGuiConfigFlags ConfigFlags;
    public ImGuiBackendFlags BackendFlags;
    public Vec2 DisplaySize;
    public Vec2 DisplayFramebufferScale;
    public float DeltaTime;
    public byte* IniFilename;
    public ImFontAtlas* Fonts;
    public byte* BackendRendererName;
}

/// <summary>
/// The callbacks are native function pointers. The native side keeps them for a backend and,
/// having no platform windows besides the main one, never calls them.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public unsafe partial struct ImGuiPlatformIO
{
    public nint Platform_CreateWindow;
    public nint Platform_DestroyWindow;
    public nint Platform_ShowWindow;
    public nint Platform_SetWindowPos;
    public nint Platform_GetWindowPos;
    public nint Platform_SetWindowSize;
    public nint Platform_GetWindowSize;
    public nint Platform_SetWindowFocus;
    public nint Platform_GetWindowFocus;
    public nint Platform_GetWindowMinimized;
    public nint Platform_SetWindowTitle;
    public nint Renderer_RenderWindow;
    public nint Platform_SwapBuffers;
    public ImVector Textures;
    public ImVector_ImGuiPlatformMonitor Monitors;
    public ImVector Viewports;
}

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public unsafe partial struct ImGuiViewport
{
    public ImGuiViewportFlags Flags;
    public Vec2 Pos;
    public Vec2 Size;
    public ImDrawData* DrawData;
    public void* PlatformUserData;
    public void* PlatformHandle;
}

public partial struct ImGuiStyle
{
    public Vec2 WindowPadding;
    public Vec2 ItemSpacing;
}

/// <summary>
/// Built on the managed stack, so unlike the other mirrors this one has every native field.
/// </summary>
public partial struct ImGuiListClipper
{
    public nint Ctx;
    public int DisplayStart;
    public int DisplayEnd;
    public int ItemsCount;
}

public partial struct ImDrawList
{
    public ImVector CmdBuffer;
    public ImVector IdxBuffer;
    public ImVector VtxBuffer;
}

public unsafe partial struct ImTextureData
{
    public ImTextureStatus Status;
    public uint TexID;
    public void* BackendUserData;
    public ImTextureFormat Format;
    public int Width;
    public int Height;
    public ImVector Updates;
    public int UnusedFrames;
    public ushort RefCount;
}

public partial struct ImTextureRect
{
    public ushort X;
    public ushort Y;
    public ushort W;
    public ushort H;
}

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public unsafe partial struct ImTextureRef
{
    public ImTextureData* _TexData;
    public uint _TexID;
}

/// <summary>
/// Typed so that ImVectorNative.Clear can take its fields by reference.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public unsafe struct ImVector_ImGuiPlatformMonitor
{
    public int Size;
    public int Capacity;
    public ImGuiPlatformMonitor* Data;
}

// Only ever used through pointers.
public struct ImFont { }
public struct ImFontAtlas { }
public struct ImGuiPlatformMonitor { }
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public struct ImVector_UiWindowSnapshot { }
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public struct ImVector_UiItemSnapshot { }
