/* Stand-in for the native Dear ImGui library "cimgui" (dear_bindings-style ImGui_* entry points
 * plus the project's own UI-snapshot exports) that Quadavel/src/NativeImports.cs imports.
 * It is written from those callers and is no Dear ImGui: one context at a time, one main viewport,
 * windows laid out top-down, text drawn as one box per glyph, no docking, no platform windows.
 *
 * This header is the layout reference for the C# mirrors in Quadavel/src: a mirror holds the
 * fields in this order up to the last one the C# code uses. Fields marked "stand-in's own" follow
 * and have no mirror. C bool crosses as byte; ImTextureID is 32 bits (C# uint). */
#ifndef CIMGUI_STANDIN_H
#define CIMGUI_STANDIN_H

#include <stdbool.h>

typedef unsigned int ImU32;
typedef unsigned int ImGuiID;
typedef unsigned int ImTextureID;
typedef unsigned short ImDrawIdx;
typedef struct ImVec2 { float x, y; } ImVec2;
typedef struct ImVec4 { float x, y, z, w; } ImVec4;
typedef struct ImVector { int Size; int Capacity; void* Data; } ImVector;

/* The stand-in has no options for these: only 0 (None) is defined. Windows are never moved or
 * resized by the user, so every ImGuiCond acts alike. */
typedef int ImGuiWindowFlags, ImGuiChildFlags, ImGuiCond, ImGuiComboFlags, ImGuiSelectableFlags,
            ImGuiHoveredFlags, ImDrawFlags, ImFontFlags;
/* Keys and characters are accepted and dropped (no widget here reads the keyboard), so their
 * values are the C# side's alone. */
typedef int ImGuiKey;

typedef enum { ImGuiConfigFlags_ViewportsEnable = 1 << 10 } ImGuiConfigFlags;
typedef enum { ImGuiBackendFlags_RendererHasVtxOffset = 1 << 3, ImGuiBackendFlags_RendererHasTextures = 1 << 4 } ImGuiBackendFlags;
typedef enum { ImGuiViewportFlags_NoDecoration = 1 << 3, ImGuiViewportFlags_NoRendererClear = 1 << 8, ImGuiViewportFlags_TopMost = 1 << 10 } ImGuiViewportFlags;
typedef enum {
    ImGuiMouseCursor_None = -1, ImGuiMouseCursor_Arrow, ImGuiMouseCursor_TextInput, ImGuiMouseCursor_ResizeAll,
    ImGuiMouseCursor_ResizeNS, ImGuiMouseCursor_ResizeEW, ImGuiMouseCursor_ResizeNESW, ImGuiMouseCursor_ResizeNWSE,
    ImGuiMouseCursor_Hand, ImGuiMouseCursor_NotAllowed
} ImGuiMouseCursor;
typedef enum { ImTextureStatus_OK, ImTextureStatus_Destroyed, ImTextureStatus_WantCreate, ImTextureStatus_WantUpdates, ImTextureStatus_WantDestroy } ImTextureStatus;
typedef enum { ImTextureFormat_RGBA32 } ImTextureFormat;
typedef enum {
    ImGuiCol_Text, ImGuiCol_TextDisabled, ImGuiCol_WindowBg, ImGuiCol_PopupBg, ImGuiCol_TitleBg,
    ImGuiCol_FrameBg, ImGuiCol_FrameBgHovered, ImGuiCol_Button, ImGuiCol_ButtonHovered, ImGuiCol_ButtonActive,
    ImGuiCol_Header, ImGuiCol_HeaderHovered, ImGuiCol_CheckMark, ImGuiCol_COUNT
} ImGuiCol;
typedef enum { ImGuiStyleVar_Alpha, ImGuiStyleVar_WindowPadding, ImGuiStyleVar_FramePadding, ImGuiStyleVar_ItemSpacing } ImGuiStyleVar;
/* UiItemSnapshot.StatusFlags */
enum { UiItemStatus_Hovered = 1, UiItemStatus_Edited = 2, UiItemStatus_Deactivated = 4, UiItemStatus_ToggledOpen = 8, UiItemStatus_ToggledSelection = 16 };

typedef struct ImGuiContext ImGuiContext;
typedef struct ImGuiPlatformMonitor ImGuiPlatformMonitor; /* never filled: one main viewport */

typedef struct ImTextureRect { unsigned short x, y, w, h; } ImTextureRect;

typedef struct ImTextureData {
    ImTextureStatus Status;
    ImTextureID TexID;
    void* BackendUserData;
    ImTextureFormat Format;
    int Width;
    int Height;
    ImVector Updates;           /* of ImTextureRect; stays empty, the pixels never change */
    int UnusedFrames;
    unsigned short RefCount;
    unsigned char* Pixels;      /* stand-in's own */
} ImTextureData;

typedef struct ImTextureRef { ImTextureData* _TexData; ImTextureID _TexID; } ImTextureRef;

typedef struct ImDrawCmd {
    ImVec4 ClipRect;
    ImTextureRef TexRef;
    unsigned int VtxOffset;
    unsigned int IdxOffset;
    unsigned int ElemCount;
    void* UserCallback;
    void* UserCallbackData;
    int UserCallbackDataSize;
    int UserCallbackDataOffset;
} ImDrawCmd;

typedef struct ImDrawVert { ImVec2 pos; ImVec2 uv; ImU32 col; } ImDrawVert;

typedef struct ImDrawList {
    ImVector CmdBuffer;         /* ImDrawCmd */
    ImVector IdxBuffer;         /* ImDrawIdx */
    ImVector VtxBuffer;         /* ImDrawVert */
} ImDrawList;

typedef struct ImGuiViewport ImGuiViewport;

typedef struct ImDrawData {
    bool Valid;
    int FrameCount;             /* the frame this draw data was rendered in */
    int TotalIdxCount;
    int TotalVtxCount;
    ImVector CmdLists;          /* ImDrawList* */
    ImVec2 DisplayPos;
    ImVec2 DisplaySize;
    ImVec2 FramebufferScale;
    ImGuiViewport* OwnerViewport;
    ImVector* Textures;         /* ImTextureData*, the platform IO's list */
} ImDrawData;

struct ImGuiViewport {
    ImGuiViewportFlags Flags;
    ImVec2 Pos;
    ImVec2 Size;
    ImDrawData* DrawData;
    void* PlatformUserData;
    void* PlatformHandle;
    ImGuiID ID;                 /* stand-in's own */
};

/* The fields the C# font config has, up to the last one read here (Quadavel ImFontConfig). */
typedef struct ImFontConfig {
    char Name[40];
    void* FontData;
    int FontDataSize;
    bool FontDataOwnedByAtlas;
    bool MergeMode;
    bool PixelSnapH;
    signed char OversampleH;
    signed char OversampleV;
    unsigned short EllipsisChar;
    float SizePixels;
} ImFontConfig;

typedef struct ImFont { float Size; } ImFont;                                    /* opaque in C# */
typedef struct ImFontAtlas { ImTextureData* TexData; ImVector Fonts; } ImFontAtlas; /* opaque in C# */

typedef struct ImGuiIO {
    ImGuiConfigFlags ConfigFlags;
    ImGuiBackendFlags BackendFlags;
    ImVec2 DisplaySize;
    ImVec2 DisplayFramebufferScale;
    float DeltaTime;
    const char* IniFilename;    /* never written: the stand-in keeps no settings */
    ImFontAtlas* Fonts;
    const char* BackendRendererName;
} ImGuiIO;

/* The platform window callbacks are kept for a backend to fill and never called: there are no
 * platform windows besides the main one. Get*Pos/Size write through their ImVec2* argument. */
typedef struct ImGuiPlatformIO {
    void (*Platform_CreateWindow)(ImGuiViewport*);
    void (*Platform_DestroyWindow)(ImGuiViewport*);
    void (*Platform_ShowWindow)(ImGuiViewport*);
    void (*Platform_SetWindowPos)(ImGuiViewport*, ImVec2);
    void (*Platform_GetWindowPos)(ImGuiViewport*, ImVec2*);
    void (*Platform_SetWindowSize)(ImGuiViewport*, ImVec2);
    void (*Platform_GetWindowSize)(ImGuiViewport*, ImVec2*);
    void (*Platform_SetWindowFocus)(ImGuiViewport*);
    bool (*Platform_GetWindowFocus)(ImGuiViewport*);
    bool (*Platform_GetWindowMinimized)(ImGuiViewport*);
    void (*Platform_SetWindowTitle)(ImGuiViewport*, const char*);
    void (*Renderer_RenderWindow)(ImGuiViewport*, void*);
    void (*Platform_SwapBuffers)(ImGuiViewport*, void*);
    ImVector Textures;          /* ImTextureData* */
    ImVector Monitors;          /* ImGuiPlatformMonitor, stays empty */
    ImVector Viewports;         /* ImGuiViewport*: the main one */
} ImGuiPlatformIO;

typedef struct ImGuiStyle {
    ImVec2 WindowPadding;
    ImVec2 ItemSpacing;
    float Alpha;
    ImVec2 FramePadding;
    ImVec4 Colors[ImGuiCol_COUNT];
} ImGuiStyle;

/* Built by the caller (zeroed, ItemsCount -1, Ctx set): the C# mirror has every field. This
 * clipper hands out all rows in one step. */
typedef struct ImGuiListClipper {
    ImGuiContext* Ctx;
    int DisplayStart;
    int DisplayEnd;
    int ItemsCount;
} ImGuiListClipper;

/* UI snapshots: one record per window and per item of the frame. Label, Name, Value and IdStack
 * belong to the record; Role and Action point at constant strings. */
typedef struct UiItemSnapshot {
    ImGuiID WindowId;
    ImGuiID Id;
    ImGuiID* IdStack;
    int IdStackCount;
    char* Label;                /* the label as shown (up to "##") */
    char* Name;                 /* the whole label the id comes from */
    const char* Role;           /* "text", "button", "checkbox", "combo", "selectable", "dummy" */
    const char* Action;         /* "click", "toggle", "open", "select" or NULL */
    char* Value;                /* text, checkbox state, combo preview */
    ImVec2 RectMin;
    ImVec2 RectMax;
    int ItemFlags;              /* always 0: items have no options here */
    int StatusFlags;            /* UiItemStatus_* */
    bool Visible, Hovered, Active, Focused, Disabled, Openable, Open, Checkable, Checked, Selected,
         Inputable, Edited, Deactivated, ToggledOpen, ToggledSelection;
} UiItemSnapshot;

typedef struct UiWindowSnapshot {
    ImGuiID Id;
    ImGuiID ParentWindowId;
    ImGuiID RootWindowId;
    ImGuiID ViewportId;
    ImVec2 Pos;
    ImVec2 Size;
    ImGuiWindowFlags WindowFlags;
    ImGuiChildFlags ChildFlags;
    int BeginOrderWithinContext;
    bool SubmittedThisFrame, ContentVisible, Focused, Hovered, Collapsed;
    char* Name;
} UiWindowSnapshot;

ImGuiContext* ImGui_CreateContext(ImFontAtlas* shared_font_atlas);
void ImGui_DestroyContext(ImGuiContext* ctx);
ImGuiContext* ImGui_GetCurrentContext(void);
void ImGui_SetCurrentContext(ImGuiContext* ctx);
ImGuiIO* ImGui_GetIO(void);
ImGuiPlatformIO* ImGui_GetPlatformIO(void);
ImGuiStyle* ImGui_GetStyle(void);
void ImGui_NewFrame(void);
void ImGui_Render(void);
ImDrawData* ImGui_GetDrawData(void);
void ImGui_StyleColorsDark(ImGuiStyle* dst);
bool ImGui_Begin(const char* name, bool* p_open, ImGuiWindowFlags flags);
void ImGui_End(void);
void ImGui_SetNextWindowPosEx(ImVec2 pos, ImGuiCond cond, ImVec2 pivot);
void ImGui_SetNextWindowSize(ImVec2 size, ImGuiCond cond);
void ImGui_SetNextWindowSizeConstraints(ImVec2 size_min, ImVec2 size_max, void* custom_callback, void* custom_callback_data);
void ImGui_PushFontFloat(ImFont* font, float font_size_base_unscaled);
void ImGui_PopFont(void);
float ImGui_GetFontSize(void);
void ImGui_PushStyleColorImVec4(ImGuiCol idx, ImVec4 col);
void ImGui_PopStyleColorEx(int count);
void ImGui_PushStyleVar(ImGuiStyleVar idx, float val);
void ImGui_PushStyleVarImVec2(ImGuiStyleVar idx, ImVec2 val);
void ImGui_PopStyleVarEx(int count);
void ImGui_SetNextItemWidth(float item_width);
ImVec2 ImGui_GetCursorPos(void);
float ImGui_GetCursorPosY(void);
void ImGui_SetCursorPos(ImVec2 local_pos);
void ImGui_SameLineEx(float offset_from_start_x, float spacing);
void ImGui_Dummy(ImVec2 size);
void ImGui_PushIDInt(int int_id);
void ImGui_PopID(void);
void ImGui_Text(const char* fmt);           /* shown as given: no formatting */
void ImGui_TextDisabled(const char* fmt);
bool ImGui_ButtonEx(const char* label, ImVec2 size);
bool ImGui_Checkbox(const char* label, bool* v);
bool ImGui_BeginCombo(const char* label, const char* preview_value, ImGuiComboFlags flags);
void ImGui_EndCombo(void);
bool ImGui_SelectableEx(const char* label, bool selected, ImGuiSelectableFlags flags, ImVec2 size);
void ImGui_SetTooltip(const char* fmt);
void ImGui_SetItemDefaultFocus(void);
bool ImGui_IsItemHovered(ImGuiHoveredFlags flags);
ImGuiID ImGui_GetItemID(void);
ImDrawList* ImGui_GetForegroundDrawListEx(ImGuiViewport* viewport);
int ImGui_GetFrameCount(void);
ImGuiMouseCursor ImGui_GetMouseCursor(void);
void ImGui_UpdatePlatformWindows(void);
void ImGui_RenderPlatformWindowsDefaultEx(void* platform_render_arg, void* renderer_render_arg);
void ImGui_DestroyPlatformWindows(void);
void ImGuiIO_AddKeyEvent(ImGuiIO* self, ImGuiKey key, bool down);
void ImGuiIO_AddMousePosEvent(ImGuiIO* self, float x, float y);
void ImGuiIO_AddMouseButtonEvent(ImGuiIO* self, int button, bool down);
void ImGuiIO_AddMouseWheelEvent(ImGuiIO* self, float wheel_x, float wheel_y);
void ImGuiIO_AddInputCharacterUTF16(ImGuiIO* self, unsigned short c);
void ImGuiListClipper_Begin(ImGuiListClipper* self, int items_count, float items_height);
bool ImGuiListClipper_Step(ImGuiListClipper* self);
void ImGuiListClipper_IncludeItemByIndex(ImGuiListClipper* self, int item_index);
ImTextureID ImDrawCmd_GetTexID(ImDrawCmd* self);
void ImDrawList_AddLineEx(ImDrawList* self, ImVec2 p1, ImVec2 p2, ImU32 col, float thickness, ImDrawFlags flags);
void ImDrawList_AddRectFilledEx(ImDrawList* self, ImVec2 p_min, ImVec2 p_max, ImU32 col, float rounding, ImDrawFlags flags);
void ImDrawList_AddTextImFontPtrEx(ImDrawList* self, ImFont* font, float font_size, ImVec2 pos, ImU32 col, const char* text_begin, const char* text_end, float wrap_width, const ImVec4* cpu_fine_clip_rect);
void* ImTextureData_GetPixels(ImTextureData* self);
void* ImTextureData_GetPixelsAt(ImTextureData* self, int x, int y);
void ImTextureData_SetTexID(ImTextureData* self, ImTextureID tex_id);
void ImTextureData_SetStatus(ImTextureData* self, ImTextureStatus status);
ImFont* ImFontAtlas_AddFontDefaultVector(ImFontAtlas* self, const ImFontConfig* font_cfg);
ImFont* ImFontAtlas_AddFontFromMemoryTTF(ImFontAtlas* self, void* font_data, int font_data_size, float size_pixels, const ImFontConfig* font_cfg, const unsigned short* glyph_ranges);
void ImGui_MarkItemEdited(ImGuiID id);
void ImGui_BeginUiSnapshot(void);
ImVector* ImGui_CaptureWindowSnapshot(void);
void ImGui_DestroyWindowSnapshot(ImVector* snapshot);
ImVector* ImGui_CaptureItemSnapshot(void);
void ImGui_DestroyItemSnapshot(ImVector* snapshot);
void ImGui_SetLastItemSnapshotSelected(void);
void ImGui_ReportLastTextItem(const char* text, const char* text_end);
void ImGui_ReportLastComboItem(const char* label, const char* preview_value, bool opened);

#endif
