/* Stand-in for the native Dear ImGui library "cimgui" that Quadavel imports; see cimgui.h.
 * Windows are laid out top-down with a fixed line height (the font size) and drawn into real
 * vertex and index buffers, text as one box per glyph over a white atlas texture. Buttons,
 * checkboxes, combos and selectables are hit-tested against the mouse events queued through IO. */
#include "cimgui.h"
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define ATLAS_SIZE 8
#define DEFAULT_FONT_SIZE 13.0f
enum { LIST_WINDOWS, LIST_POPUPS, LIST_FOREGROUND, LIST_COUNT };
enum { EVENT_POS, EVENT_BUTTON };

typedef struct { int Type, Button; bool Down; ImVec2 Pos; } InputEvent;
typedef struct { int Index; ImVec4 Old; } ColorMod;
typedef struct { int Index; ImVec2 Old; } VarMod;
typedef struct { ImFont* Font; float Size; } FontMod;
typedef struct { ImGuiID Id; ImVec2 Min, Max; bool Hovered; } LastItem;

typedef struct Window {
    ImGuiID Id, ParentId;
    char* Name;
    ImVec2 Pos, Size, CursorStart, Cursor, CursorMax, PrevLineEnd;
    float LineHeight, PrevLineHeight;
    ImVec2 FixedSize, MinSize, MaxSize;    /* from SetNextWindowSize/SizeConstraints */
    ImDrawList* DrawList;
    int BgVtx, SnapshotIndex;              /* background quads, resized at End */
    bool Popup;
    LastItem ParentLastItem;               /* restored when a popup ends */
} Window;

struct ImGuiContext {
    ImGuiIO IO;
    ImGuiPlatformIO PlatformIO;
    ImGuiStyle Style;
    ImGuiViewport Viewport;
    ImFontAtlas* Atlas;
    bool OwnsAtlas;
    ImTextureData* TexList[1];
    ImGuiViewport* ViewportList[1];
    ImDrawList Lists[LIST_COUNT];
    ImDrawList* ListPtrs[LIST_COUNT];
    ImDrawData DrawData;
    int FrameCount;
    ImVector Events;                       /* InputEvent */
    ImVec2 MousePos;
    bool MouseDown[5], MouseClicked[5], MouseReleased[5];
    ImVector Windows, Order, Stack, IdStack, ColorMods, VarMods, FontMods; /* Window*, Window*, Window*, ImGuiID, ... */
    Window *Hovered, *Focused;
    ImGuiID ActiveId, OpenComboId;
    bool HasNextPos, HasNextSize, HasNextConstraints;
    ImVec2 NextPos, NextPivot, NextSize, NextMin, NextMax;
    float NextItemWidth;
    LastItem Last;
    bool Recording;
    ImVector WindowRecords, ItemRecords;   /* UiWindowSnapshot, UiItemSnapshot */
};

static ImGuiContext* GImGui;

/* ---- small helpers ---- */

static void* vec_push(ImVector* v, int elem)
{
    if (v->Size == v->Capacity) {
        v->Capacity = v->Capacity ? v->Capacity * 2 : 8;
        v->Data = realloc(v->Data, (size_t)v->Capacity * elem);
    }
    return memset((char*)v->Data + (size_t)elem * v->Size++, 0, elem);
}
#define AT(v, T, i) (((T*)(v).Data)[i])
#define TOP(v, T) AT(v, T, (v).Size - 1)

static ImVec2 v2(float x, float y) { ImVec2 r = { x, y }; return r; }
static ImVec2 add(ImVec2 a, ImVec2 b) { return v2(a.x + b.x, a.y + b.y); }
static bool contains(ImVec2 min, ImVec2 max, ImVec2 p) { return p.x >= min.x && p.y >= min.y && p.x < max.x && p.y < max.y; }

static ImGuiID hash(const void* data, size_t size, ImGuiID seed)
{
    ImGuiID h = seed ^ 2166136261u;
    for (size_t i = 0; i < size; i++)
        h = (h ^ ((const unsigned char*)data)[i]) * 16777619u;
    return h;
}

static char* dup(const char* b, const char* e)
{
    if (!b) return NULL;
    size_t n = e ? (size_t)(e - b) : strlen(b);
    char* s = malloc(n + 1);
    memcpy(s, b, n);
    s[n] = 0;
    return s;
}

/* The shown part of a label ends at "##". */
static const char* label_end(const char* label)
{
    const char* e = strstr(label, "##");
    return e ? e : label + strlen(label);
}

static ImU32 color(int idx)
{
    ImVec4 c = GImGui->Style.Colors[idx];
    float a = c.w * GImGui->Style.Alpha;
#define B(f) ((ImU32)(fminf(fmaxf(f, 0.0f), 1.0f) * 255.0f + 0.5f))
    return B(c.x) | B(c.y) << 8 | B(c.z) << 16 | B(a) << 24;
#undef B
}

static ImGuiID id_top(void) { return GImGui->IdStack.Size ? TOP(GImGui->IdStack, ImGuiID) : 0; }
static Window* current(void) { return TOP(GImGui->Stack, Window*); }
static ImFont* font(void)
{
    return GImGui->FontMods.Size ? TOP(GImGui->FontMods, FontMod).Font : AT(GImGui->Atlas->Fonts, ImFont*, 0);
}
static float font_size(void) { return GImGui->FontMods.Size ? TOP(GImGui->FontMods, FontMod).Size : font()->Size; }
static float frame_height(void) { return font_size() + GImGui->Style.FramePadding.y * 2; }

/* ---- draw lists ---- */

static void list_clear(ImDrawList* dl) { dl->CmdBuffer.Size = dl->IdxBuffer.Size = dl->VtxBuffer.Size = 0; }

static void list_free(ImDrawList* dl) { free(dl->CmdBuffer.Data); free(dl->IdxBuffer.Data); free(dl->VtxBuffer.Data); }

/* Starts a new command when the list has none or 16-bit indices would run out (the backend
 * draws with VtxOffset). */
static ImDrawCmd* list_cmd(ImDrawList* dl, int vertices)
{
    ImDrawCmd* cmd = dl->CmdBuffer.Size ? &TOP(dl->CmdBuffer, ImDrawCmd) : NULL;
    if (cmd && dl->VtxBuffer.Size - (int)cmd->VtxOffset + vertices <= 65536)
        return cmd;
    cmd = vec_push(&dl->CmdBuffer, sizeof(ImDrawCmd));
    ImVec2 size = GImGui ? GImGui->IO.DisplaySize : v2(0, 0);
    cmd->ClipRect = (ImVec4){ 0, 0, size.x, size.y };
    cmd->TexRef._TexData = GImGui ? GImGui->Atlas->TexData : NULL;
    cmd->VtxOffset = dl->VtxBuffer.Size;
    cmd->IdxOffset = dl->IdxBuffer.Size;
    return cmd;
}

static void quad(ImDrawList* dl, ImVec2 a, ImVec2 b, ImVec2 c, ImVec2 d, ImU32 col)
{
    ImDrawCmd* cmd = list_cmd(dl, 4);
    ImDrawIdx base = (ImDrawIdx)(dl->VtxBuffer.Size - cmd->VtxOffset);
    ImVec2 corners[4] = { a, b, c, d };
    for (int i = 0; i < 4; i++) {
        ImDrawVert* v = vec_push(&dl->VtxBuffer, sizeof(ImDrawVert));
        v->pos = corners[i];
        v->uv = v2(0.5f, 0.5f); /* the atlas is all white */
        v->col = col;
    }
    static const ImDrawIdx order[6] = { 0, 1, 2, 0, 2, 3 };
    for (int i = 0; i < 6; i++)
        *(ImDrawIdx*)vec_push(&dl->IdxBuffer, sizeof(ImDrawIdx)) = base + order[i];
    cmd->ElemCount += 6;
}

static void rect(ImDrawList* dl, ImVec2 min, ImVec2 max, ImU32 col)
{
    quad(dl, min, v2(max.x, min.y), max, v2(min.x, max.y), col);
}

/* Moves an already added rectangle, e.g. a window background once the window's size is known. */
static void rect_move(ImDrawList* dl, int vtx, ImVec2 min, ImVec2 max)
{
    ImDrawVert* v = &AT(dl->VtxBuffer, ImDrawVert, vtx);
    v[0].pos = min; v[1].pos = v2(max.x, min.y); v[2].pos = max; v[3].pos = v2(min.x, max.y);
}

/* One box per glyph, half the font size wide; "\n" starts a new line. Returns the text's size. */
static ImVec2 text(ImDrawList* dl, float size, ImVec2 pos, ImU32 col, const char* b, const char* e)
{
    float advance = size * 0.5f, x = pos.x, width = 0;
    int lines = 1;
    for (; b && (e ? b < e : *b != 0); b++) {
        unsigned char c = (unsigned char)*b;
        if (c == '\n') { x = pos.x; lines++; continue; }
        if ((c & 0xC0) == 0x80) continue; /* a UTF-8 continuation byte */
        float y = pos.y + (lines - 1) * size;
        if (dl && c != ' ')
            rect(dl, v2(x + 1, y + size * 0.2f), v2(x + advance - 1, y + size * 0.9f), col);
        x += advance;
        width = fmaxf(width, x - pos.x);
    }
    return v2(width, lines * size);
}

static ImVec2 text_size(const char* b, const char* e) { return text(NULL, font_size(), v2(0, 0), 0, b, e); }

/* ---- fonts and textures ---- */

static ImFontAtlas* atlas_new(void)
{
    ImFontAtlas* atlas = calloc(1, sizeof *atlas);
    ImTextureData* tex = atlas->TexData = calloc(1, sizeof *tex);
    tex->Status = ImTextureStatus_WantCreate;
    tex->Format = ImTextureFormat_RGBA32;
    tex->Width = tex->Height = ATLAS_SIZE;
    tex->RefCount = 1;
    tex->Pixels = malloc(ATLAS_SIZE * ATLAS_SIZE * 4);
    memset(tex->Pixels, 0xFF, ATLAS_SIZE * ATLAS_SIZE * 4);
    return atlas;
}

static void atlas_free(ImFontAtlas* atlas)
{
    for (int i = 0; i < atlas->Fonts.Size; i++)
        free(AT(atlas->Fonts, ImFont*, i));
    free(atlas->Fonts.Data);
    free(atlas->TexData->Pixels);
    free(atlas->TexData);
    free(atlas);
}

static ImFont* atlas_add(ImFontAtlas* atlas, float size)
{
    ImFont* f = *(ImFont**)vec_push(&atlas->Fonts, sizeof(ImFont*)) = calloc(1, sizeof(ImFont));
    f->Size = size > 0 ? size : DEFAULT_FONT_SIZE;
    return f;
}

ImFont* ImFontAtlas_AddFontDefaultVector(ImFontAtlas* self, const ImFontConfig* font_cfg)
{
    return atlas_add(self, font_cfg ? font_cfg->SizePixels : 0);
}

/* Glyphs are not rasterised, so the font data is not kept: it is freed here when the atlas owns it. */
ImFont* ImFontAtlas_AddFontFromMemoryTTF(ImFontAtlas* self, void* font_data, int font_data_size, float size_pixels, const ImFontConfig* font_cfg, const unsigned short* glyph_ranges)
{
    if (!font_cfg || font_cfg->FontDataOwnedByAtlas)
        free(font_data);
    return atlas_add(self, size_pixels > 0 ? size_pixels : font_cfg ? font_cfg->SizePixels : 0);
}

void* ImTextureData_GetPixels(ImTextureData* self) { return self->Pixels; }
void* ImTextureData_GetPixelsAt(ImTextureData* self, int x, int y) { return self->Pixels + ((size_t)y * self->Width + x) * 4; }
void ImTextureData_SetTexID(ImTextureData* self, ImTextureID tex_id) { self->TexID = tex_id; }
void ImTextureData_SetStatus(ImTextureData* self, ImTextureStatus status) { self->Status = status; }
ImTextureID ImDrawCmd_GetTexID(ImDrawCmd* self) { return self->TexRef._TexData ? self->TexRef._TexData->TexID : self->TexRef._TexID; }

/* ---- context ---- */

void ImGui_StyleColorsDark(ImGuiStyle* dst)
{
    static const ImVec4 dark[ImGuiCol_COUNT] = {
        [ImGuiCol_Text] = { 1.00f, 1.00f, 1.00f, 1.00f }, [ImGuiCol_TextDisabled] = { 0.50f, 0.50f, 0.50f, 1.00f },
        [ImGuiCol_WindowBg] = { 0.06f, 0.06f, 0.06f, 0.94f }, [ImGuiCol_PopupBg] = { 0.08f, 0.08f, 0.08f, 0.94f },
        [ImGuiCol_TitleBg] = { 0.16f, 0.29f, 0.48f, 1.00f }, [ImGuiCol_FrameBg] = { 0.16f, 0.29f, 0.48f, 0.54f },
        [ImGuiCol_FrameBgHovered] = { 0.26f, 0.59f, 0.98f, 0.40f }, [ImGuiCol_Button] = { 0.26f, 0.59f, 0.98f, 0.40f },
        [ImGuiCol_ButtonHovered] = { 0.26f, 0.59f, 0.98f, 1.00f }, [ImGuiCol_ButtonActive] = { 0.06f, 0.53f, 0.98f, 1.00f },
        [ImGuiCol_Header] = { 0.26f, 0.59f, 0.98f, 0.31f }, [ImGuiCol_HeaderHovered] = { 0.26f, 0.59f, 0.98f, 0.80f },
        [ImGuiCol_CheckMark] = { 0.26f, 0.59f, 0.98f, 1.00f },
    };
    memcpy((dst ? dst : &GImGui->Style)->Colors, dark, sizeof dark);
}

ImGuiContext* ImGui_CreateContext(ImFontAtlas* shared_font_atlas)
{
    ImGuiContext* g = calloc(1, sizeof *g);
    g->Atlas = shared_font_atlas ? shared_font_atlas : atlas_new();
    g->OwnsAtlas = !shared_font_atlas;
    g->IO.Fonts = g->Atlas;
    g->IO.DisplayFramebufferScale = v2(1, 1);
    g->IO.DeltaTime = 1.0f / 60.0f;
    g->Style.WindowPadding = v2(8, 8);
    g->Style.ItemSpacing = v2(8, 4);
    g->Style.FramePadding = v2(4, 3);
    g->Style.Alpha = 1;
    ImGui_StyleColorsDark(&g->Style);
    g->Viewport.ID = hash("ViewportDefault", 15, 0);
    g->Viewport.DrawData = &g->DrawData;
    g->TexList[0] = g->Atlas->TexData;
    g->ViewportList[0] = &g->Viewport;
    g->PlatformIO.Textures = (ImVector){ 1, 1, g->TexList };
    g->PlatformIO.Viewports = (ImVector){ 1, 1, g->ViewportList };
    for (int i = 0; i < LIST_COUNT; i++)
        g->ListPtrs[i] = &g->Lists[i];
    if (!GImGui)
        GImGui = g;
    return g;
}

static void free_records(void)
{
    ImGuiContext* g = GImGui;
    for (int i = 0; i < g->WindowRecords.Size; i++)
        free(AT(g->WindowRecords, UiWindowSnapshot, i).Name);
    for (int i = 0; i < g->ItemRecords.Size; i++) {
        UiItemSnapshot* it = &AT(g->ItemRecords, UiItemSnapshot, i);
        free(it->IdStack); free(it->Label); free(it->Name); free(it->Value);
    }
    g->WindowRecords.Size = g->ItemRecords.Size = 0;
}

void ImGui_DestroyContext(ImGuiContext* ctx)
{
    ImGuiContext* g = ctx ? ctx : GImGui, *prev = GImGui;
    if (!g) return;
    GImGui = g;
    free_records();
    for (int i = 0; i < g->Windows.Size; i++) {
        free(AT(g->Windows, Window*, i)->Name);
        free(AT(g->Windows, Window*, i));
    }
    ImVector* vectors[] = { &g->Events, &g->Windows, &g->Order, &g->Stack, &g->IdStack, &g->ColorMods, &g->VarMods, &g->FontMods, &g->WindowRecords, &g->ItemRecords };
    for (size_t i = 0; i < sizeof vectors / sizeof *vectors; i++)
        free(vectors[i]->Data);
    for (int i = 0; i < LIST_COUNT; i++)
        list_free(&g->Lists[i]);
    if (g->OwnsAtlas)
        atlas_free(g->Atlas);
    free(g);
    GImGui = prev == g ? NULL : prev;
}

ImGuiContext* ImGui_GetCurrentContext(void) { return GImGui; }
void ImGui_SetCurrentContext(ImGuiContext* ctx) { GImGui = ctx; }
ImGuiIO* ImGui_GetIO(void) { return &GImGui->IO; }
ImGuiPlatformIO* ImGui_GetPlatformIO(void) { return &GImGui->PlatformIO; }
ImGuiStyle* ImGui_GetStyle(void) { return &GImGui->Style; }
int ImGui_GetFrameCount(void) { return GImGui->FrameCount; }
ImDrawData* ImGui_GetDrawData(void) { return &GImGui->DrawData; }
ImGuiMouseCursor ImGui_GetMouseCursor(void) { return ImGuiMouseCursor_Arrow; } /* nothing here changes the cursor */
ImDrawList* ImGui_GetForegroundDrawListEx(ImGuiViewport* viewport) { return &GImGui->Lists[LIST_FOREGROUND]; }

/* One main viewport and no platform windows: nothing to update, render or destroy. */
void ImGui_UpdatePlatformWindows(void) {}
void ImGui_RenderPlatformWindowsDefaultEx(void* platform_render_arg, void* renderer_render_arg) {}
void ImGui_DestroyPlatformWindows(void) {}

/* ---- input ---- */

static void push_event(InputEvent e) { *(InputEvent*)vec_push(&GImGui->Events, sizeof e) = e; }
void ImGuiIO_AddMousePosEvent(ImGuiIO* self, float x, float y) { push_event((InputEvent){ EVENT_POS, 0, false, { x, y } }); }
void ImGuiIO_AddMouseButtonEvent(ImGuiIO* self, int button, bool down)
{
    if (button >= 0 && button < 5)
        push_event((InputEvent){ EVENT_BUTTON, button, down, { 0, 0 } });
}
/* No widget here reads keys, characters or the wheel (nothing scrolls). */
void ImGuiIO_AddKeyEvent(ImGuiIO* self, ImGuiKey key, bool down) {}
void ImGuiIO_AddMouseWheelEvent(ImGuiIO* self, float wheel_x, float wheel_y) {}
void ImGuiIO_AddInputCharacterUTF16(ImGuiIO* self, unsigned short c) {}

/* Applies the queued events, at most one change per button per frame and no move after a
 * change, so a press and release queued together still make a click over two frames. */
static void apply_events(void)
{
    ImGuiContext* g = GImGui;
    memset(g->MouseClicked, 0, sizeof g->MouseClicked);
    memset(g->MouseReleased, 0, sizeof g->MouseReleased);
    int n = 0, changed = 0;
    for (; n < g->Events.Size; n++) {
        InputEvent* e = &AT(g->Events, InputEvent, n);
        if (e->Type == EVENT_POS) {
            if (changed) break;
            g->MousePos = e->Pos;
        } else if (g->MouseDown[e->Button] != e->Down) {
            if (changed & (1 << e->Button)) break;
            changed |= 1 << e->Button;
            g->MouseDown[e->Button] = e->Down;
            (e->Down ? g->MouseClicked : g->MouseReleased)[e->Button] = true;
        }
    }
    if (n)
        memmove(g->Events.Data, &AT(g->Events, InputEvent, n), (size_t)(g->Events.Size - n) * sizeof(InputEvent));
    g->Events.Size -= n;
}

/* ---- frame ---- */

void ImGui_NewFrame(void)
{
    ImGuiContext* g = GImGui;
    g->FrameCount++;
    g->Viewport.Size = g->IO.DisplaySize;
    if (!g->Atlas->Fonts.Size)
        atlas_add(g->Atlas, 0);
    if (g->Atlas->TexData->Status == ImTextureStatus_Destroyed)
        g->Atlas->TexData->Status = ImTextureStatus_WantCreate;
    apply_events();

    /* The window under the mouse, from last frame's places: popups lie above all windows. */
    g->Hovered = NULL;
    for (int pass = 0; pass < 2 && !g->Hovered; pass++)
        for (int i = g->Order.Size - 1; i >= 0 && !g->Hovered; i--) {
            Window* w = AT(g->Order, Window*, i);
            if (w->Popup == (pass == 0) && contains(w->Pos, add(w->Pos, w->Size), g->MousePos))
                g->Hovered = w;
        }
    if (g->MouseClicked[0])
        g->Focused = g->Hovered;
    if (!g->MouseDown[0] && !g->MouseReleased[0])
        g->ActiveId = 0;

    g->Order.Size = g->Stack.Size = g->IdStack.Size = 0;
    for (int i = 0; i < LIST_COUNT; i++)
        list_clear(&g->Lists[i]);
    g->Recording = false;
    free_records();
    g->DrawData.Valid = false;
}

void ImGui_Render(void)
{
    ImGuiContext* g = GImGui;
    ImDrawData* d = &g->DrawData;
    d->Valid = true;
    d->FrameCount = g->FrameCount;
    d->CmdLists = (ImVector){ 0, LIST_COUNT, g->ListPtrs };
    d->TotalIdxCount = d->TotalVtxCount = 0;
    for (int i = 0; i < LIST_COUNT; i++) {
        ImDrawList* dl = &g->Lists[i];
        if (!dl->IdxBuffer.Size) continue;
        g->ListPtrs[d->CmdLists.Size++] = dl;
        d->TotalIdxCount += dl->IdxBuffer.Size;
        d->TotalVtxCount += dl->VtxBuffer.Size;
    }
    for (int i = d->CmdLists.Size; i < LIST_COUNT; i++)
        g->ListPtrs[i] = NULL;
    d->DisplayPos = v2(0, 0);
    d->DisplaySize = g->IO.DisplaySize;
    d->FramebufferScale = g->IO.DisplayFramebufferScale;
    d->OwnerViewport = &g->Viewport;
    d->Textures = &g->PlatformIO.Textures;
}

/* ---- UI snapshots ---- */

void ImGui_BeginUiSnapshot(void)
{
    free_records();
    GImGui->Recording = true;
}

static UiItemSnapshot* last_record(void)
{
    ImVector* v = &GImGui->ItemRecords;
    return v->Size ? &TOP(*v, UiItemSnapshot) : NULL;
}

static UiItemSnapshot* record_item(const char* role, const char* action, const char* label)
{
    ImGuiContext* g = GImGui;
    if (!g->Recording) return NULL;
    UiItemSnapshot* it = vec_push(&g->ItemRecords, sizeof *it);
    it->WindowId = current()->Id;
    it->Id = g->Last.Id;
    it->IdStackCount = g->IdStack.Size;
    it->IdStack = malloc(sizeof(ImGuiID) * (g->IdStack.Size + 1));
    memcpy(it->IdStack, g->IdStack.Data, sizeof(ImGuiID) * g->IdStack.Size);
    it->Label = label ? dup(label, label_end(label)) : NULL;
    it->Name = dup(label, NULL);
    it->Role = role;
    it->Action = action;
    it->RectMin = g->Last.Min;
    it->RectMax = g->Last.Max;
    it->Visible = g->Last.Max.x > 0 && g->Last.Max.y > 0 && g->Last.Min.x < g->IO.DisplaySize.x && g->Last.Min.y < g->IO.DisplaySize.y;
    it->Hovered = g->Last.Hovered;
    it->Active = g->Last.Id && g->ActiveId == g->Last.Id;
    return it;
}

void ImGui_SetLastItemSnapshotSelected(void)
{
    UiItemSnapshot* it = last_record();
    if (it) it->Selected = true;
}

void ImGui_ReportLastTextItem(const char* text, const char* text_end)
{
    UiItemSnapshot* it = last_record();
    if (it) { free(it->Value); it->Value = dup(text, text_end); }
}

void ImGui_ReportLastComboItem(const char* label, const char* preview_value, bool opened)
{
    UiItemSnapshot* it = last_record();
    if (!it) return;
    free(it->Value);
    it->Value = dup(preview_value, NULL);
    it->Openable = true;
    it->Open = opened;
}

void ImGui_MarkItemEdited(ImGuiID id)
{
    for (int i = GImGui->ItemRecords.Size - 1; i >= 0; i--)
        if (AT(GImGui->ItemRecords, UiItemSnapshot, i).Id == id) {
            AT(GImGui->ItemRecords, UiItemSnapshot, i).Edited = true;
            break;
        }
}

/* Copies hand the caller records of its own, freed by the Destroy calls. */
ImVector* ImGui_CaptureWindowSnapshot(void)
{
    ImVector* src = &GImGui->WindowRecords, *v = calloc(1, sizeof *v);
    for (int i = 0; i < src->Size; i++) {
        UiWindowSnapshot* w = vec_push(v, sizeof *w);
        *w = AT(*src, UiWindowSnapshot, i);
        w->Focused = GImGui->Focused && GImGui->Focused->Id == w->Id;
        w->Hovered = GImGui->Hovered && GImGui->Hovered->Id == w->Id;
        w->Name = dup(w->Name, NULL);
    }
    return v;
}

void ImGui_DestroyWindowSnapshot(ImVector* snapshot)
{
    for (int i = 0; i < snapshot->Size; i++)
        free(AT(*snapshot, UiWindowSnapshot, i).Name);
    free(snapshot->Data);
    free(snapshot);
}

ImVector* ImGui_CaptureItemSnapshot(void)
{
    ImVector* src = &GImGui->ItemRecords, *v = calloc(1, sizeof *v);
    for (int i = 0; i < src->Size; i++) {
        UiItemSnapshot* it = vec_push(v, sizeof *it);
        *it = AT(*src, UiItemSnapshot, i);
        it->IdStack = memcpy(malloc(sizeof(ImGuiID) * (it->IdStackCount + 1)), it->IdStack, sizeof(ImGuiID) * it->IdStackCount);
        it->Label = dup(it->Label, NULL);
        it->Name = dup(it->Name, NULL);
        it->Value = dup(it->Value, NULL);
        it->StatusFlags = (it->Hovered ? UiItemStatus_Hovered : 0) | (it->Edited ? UiItemStatus_Edited : 0)
            | (it->Deactivated ? UiItemStatus_Deactivated : 0) | (it->ToggledOpen ? UiItemStatus_ToggledOpen : 0)
            | (it->ToggledSelection ? UiItemStatus_ToggledSelection : 0);
    }
    return v;
}

void ImGui_DestroyItemSnapshot(ImVector* snapshot)
{
    for (int i = 0; i < snapshot->Size; i++) {
        UiItemSnapshot* it = &AT(*snapshot, UiItemSnapshot, i);
        free(it->IdStack); free(it->Label); free(it->Name); free(it->Value);
    }
    free(snapshot->Data);
    free(snapshot);
}

/* ---- windows ---- */

static Window* find_window(ImGuiID id, const char* name)
{
    ImGuiContext* g = GImGui;
    for (int i = 0; i < g->Windows.Size; i++)
        if (AT(g->Windows, Window*, i)->Id == id)
            return AT(g->Windows, Window*, i);
    Window* w = *(Window**)vec_push(&g->Windows, sizeof(Window*)) = calloc(1, sizeof(Window));
    w->Id = id;
    w->Name = dup(name, NULL);
    w->Pos = v2(60, 60);
    return w;
}

static void begin_window(Window* w, ImDrawList* dl, Window* parent, ImGuiWindowFlags flags)
{
    ImGuiContext* g = GImGui;
    ImGuiStyle* s = &g->Style;
    w->DrawList = dl;
    w->Popup = parent != NULL;
    w->ParentId = parent ? parent->Id : 0;
    w->ParentLastItem = g->Last;
    if (g->HasNextPos)
        w->Pos = v2(g->NextPos.x - g->NextPivot.x * w->Size.x, g->NextPos.y - g->NextPivot.y * w->Size.y);
    w->FixedSize = g->HasNextSize ? g->NextSize : v2(0, 0);
    w->MinSize = g->HasNextConstraints ? g->NextMin : v2(0, 0);
    w->MaxSize = g->HasNextConstraints ? g->NextMax : v2(INFINITY, INFINITY);
    g->HasNextPos = g->HasNextSize = g->HasNextConstraints = false;

    float title = parent ? 0 : frame_height();
    w->BgVtx = dl->VtxBuffer.Size;
    rect(dl, w->Pos, w->Pos, color(parent ? ImGuiCol_PopupBg : ImGuiCol_WindowBg));
    if (!parent) {
        rect(dl, w->Pos, w->Pos, color(ImGuiCol_TitleBg));
        text(dl, font_size(), add(w->Pos, s->FramePadding), color(ImGuiCol_Text), w->Name, label_end(w->Name));
    }
    w->CursorStart = w->Cursor = w->CursorMax = add(w->Pos, v2(s->WindowPadding.x, title + s->WindowPadding.y));
    w->LineHeight = w->PrevLineHeight = 0;
    w->PrevLineEnd = w->Cursor;

    *(Window**)vec_push(&g->Order, sizeof(Window*)) = w;
    *(Window**)vec_push(&g->Stack, sizeof(Window*)) = w;
    *(ImGuiID*)vec_push(&g->IdStack, sizeof(ImGuiID)) = w->Id;
    w->SnapshotIndex = -1;
    if (g->Recording) {
        UiWindowSnapshot* r = vec_push(&g->WindowRecords, sizeof *r);
        w->SnapshotIndex = g->WindowRecords.Size - 1;
        r->Id = w->Id;
        r->ParentWindowId = w->ParentId;
        r->RootWindowId = parent ? parent->Id : w->Id;
        r->ViewportId = g->Viewport.ID;
        r->Pos = w->Pos;
        r->WindowFlags = flags;
        r->BeginOrderWithinContext = g->Order.Size - 1;
        r->SubmittedThisFrame = r->ContentVisible = true;
        r->Name = dup(w->Name, NULL);
    }
}

/* p_open is not drawn: windows have no close button here. */
bool ImGui_Begin(const char* name, bool* p_open, ImGuiWindowFlags flags)
{
    begin_window(find_window(hash(name, strlen(name), 0), name), &GImGui->Lists[LIST_WINDOWS], NULL, flags);
    return true;
}

/* A window without a set size fits its content. */
void ImGui_End(void)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImVec2 pad = g->Style.WindowPadding;
    ImVec2 size = v2(w->FixedSize.x > 0 ? w->FixedSize.x : w->CursorMax.x - w->Pos.x + pad.x,
                     w->FixedSize.y > 0 ? w->FixedSize.y : w->CursorMax.y - w->Pos.y + pad.y);
    w->Size = v2(fminf(fmaxf(size.x, w->MinSize.x), w->MaxSize.x), fminf(fmaxf(size.y, w->MinSize.y), w->MaxSize.y));
    rect_move(w->DrawList, w->BgVtx, w->Pos, add(w->Pos, w->Size));
    if (!w->Popup)
        rect_move(w->DrawList, w->BgVtx + 4, w->Pos, v2(w->Pos.x + w->Size.x, w->Pos.y + frame_height()));
    if (w->SnapshotIndex >= 0)
        AT(g->WindowRecords, UiWindowSnapshot, w->SnapshotIndex).Size = w->Size;
    if (w->Popup)
        g->Last = w->ParentLastItem;
    g->Stack.Size--;
    g->IdStack.Size--;
}

void ImGui_SetNextWindowPosEx(ImVec2 pos, ImGuiCond cond, ImVec2 pivot) { GImGui->HasNextPos = true; GImGui->NextPos = pos; GImGui->NextPivot = pivot; }
void ImGui_SetNextWindowSize(ImVec2 size, ImGuiCond cond) { GImGui->HasNextSize = true; GImGui->NextSize = size; }
/* No custom constraint callbacks. */
void ImGui_SetNextWindowSizeConstraints(ImVec2 size_min, ImVec2 size_max, void* custom_callback, void* custom_callback_data)
{
    GImGui->HasNextConstraints = true;
    GImGui->NextMin = size_min;
    GImGui->NextMax = size_max;
}

/* ---- style and font stacks ---- */

void ImGui_PushFontFloat(ImFont* f, float font_size_base_unscaled)
{
    FontMod m = { f ? f : font(), 0 };
    m.Size = font_size_base_unscaled > 0 ? font_size_base_unscaled : m.Font->Size;
    *(FontMod*)vec_push(&GImGui->FontMods, sizeof m) = m;
}
void ImGui_PopFont(void) { GImGui->FontMods.Size--; }
float ImGui_GetFontSize(void) { return font_size(); }

void ImGui_PushStyleColorImVec4(ImGuiCol idx, ImVec4 col)
{
    *(ColorMod*)vec_push(&GImGui->ColorMods, sizeof(ColorMod)) = (ColorMod){ idx, GImGui->Style.Colors[idx] };
    GImGui->Style.Colors[idx] = col;
}

void ImGui_PopStyleColorEx(int count)
{
    for (; count > 0; count--) {
        ColorMod m = TOP(GImGui->ColorMods, ColorMod);
        GImGui->Style.Colors[m.Index] = m.Old;
        GImGui->ColorMods.Size--;
    }
}

/* Alpha is one float, the others two. */
static float* style_var(ImGuiStyleVar idx)
{
    ImGuiStyle* s = &GImGui->Style;
    float* vars[] = { &s->Alpha, &s->WindowPadding.x, &s->FramePadding.x, &s->ItemSpacing.x };
    return vars[idx];
}

void ImGui_PushStyleVarImVec2(ImGuiStyleVar idx, ImVec2 val)
{
    float* var = style_var(idx);
    VarMod m = { idx, { var[0], idx == ImGuiStyleVar_Alpha ? 0 : var[1] } };
    *(VarMod*)vec_push(&GImGui->VarMods, sizeof m) = m;
    var[0] = val.x;
    if (idx != ImGuiStyleVar_Alpha) var[1] = val.y;
}

void ImGui_PushStyleVar(ImGuiStyleVar idx, float val)
{
    float* var = style_var(idx);
    ImGui_PushStyleVarImVec2(idx, v2(val, idx == ImGuiStyleVar_Alpha ? 0 : var[1]));
}

void ImGui_PopStyleVarEx(int count)
{
    for (; count > 0; count--) {
        VarMod m = TOP(GImGui->VarMods, VarMod);
        float* var = style_var(m.Index);
        var[0] = m.Old.x;
        if (m.Index != ImGuiStyleVar_Alpha) var[1] = m.Old.y;
        GImGui->VarMods.Size--;
    }
}

/* ---- layout ---- */

void ImGui_SetNextItemWidth(float item_width) { GImGui->NextItemWidth = item_width; }
ImVec2 ImGui_GetCursorPos(void) { Window* w = current(); return v2(w->Cursor.x - w->Pos.x, w->Cursor.y - w->Pos.y); }
float ImGui_GetCursorPosY(void) { return ImGui_GetCursorPos().y; }
void ImGui_SetCursorPos(ImVec2 local_pos)
{
    Window* w = current();
    w->Cursor = add(w->Pos, local_pos);
    w->CursorMax = v2(fmaxf(w->CursorMax.x, w->Cursor.x), fmaxf(w->CursorMax.y, w->Cursor.y));
}

void ImGui_SameLineEx(float offset_from_start_x, float spacing)
{
    Window* w = current();
    float x = offset_from_start_x != 0 ? w->Pos.x + offset_from_start_x
            : w->PrevLineEnd.x + (spacing < 0 ? GImGui->Style.ItemSpacing.x : spacing);
    w->Cursor = v2(x, w->PrevLineEnd.y);
    w->LineHeight = w->PrevLineHeight;
}

void ImGui_PushIDInt(int int_id) { ImGuiID id = hash(&int_id, sizeof int_id, id_top()); *(ImGuiID*)vec_push(&GImGui->IdStack, sizeof id) = id; }
void ImGui_PopID(void) { GImGui->IdStack.Size--; }

/* Places an item of the given size at the cursor and moves the cursor to the next line. */
static bool item_add(ImGuiID id, ImVec2 size)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImVec2 min = w->Cursor, max = add(min, size);
    float line = fmaxf(w->LineHeight, size.y);
    w->PrevLineEnd = v2(max.x, min.y);
    w->PrevLineHeight = line;
    w->Cursor = v2(w->CursorStart.x, min.y + line + g->Style.ItemSpacing.y);
    w->LineHeight = 0;
    w->CursorMax = v2(fmaxf(w->CursorMax.x, max.x), fmaxf(w->CursorMax.y, max.y));
    g->Last = (LastItem){ id, min, max, g->Hovered == w && contains(min, max, g->MousePos) };
    return g->Last.Hovered;
}

/* A press and then a release on the item is a click; the item stays active in between. */
static bool item_pressed(ImGuiID id, bool hovered, bool* deactivated)
{
    ImGuiContext* g = GImGui;
    if (hovered && g->MouseClicked[0])
        g->ActiveId = id;
    if (g->ActiveId != id || !g->MouseReleased[0])
        return *deactivated = false;
    g->ActiveId = 0;
    *deactivated = true;
    return hovered;
}

static ImGuiID label_id(const char* label) { return hash(label, strlen(label), id_top()); }

static void text_item(const char* s, int col)
{
    Window* w = current();
    item_add(0, text(w->DrawList, font_size(), w->Cursor, color(col), s, NULL));
    record_item("text", NULL, NULL);
}
void ImGui_Text(const char* fmt) { text_item(fmt, ImGuiCol_Text); }
void ImGui_TextDisabled(const char* fmt) { text_item(fmt, ImGuiCol_TextDisabled); }

void ImGui_Dummy(ImVec2 size)
{
    item_add(0, size);
    record_item("dummy", NULL, NULL);
}

bool ImGui_ButtonEx(const char* label, ImVec2 size)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImGuiID id = label_id(label);
    ImVec2 pad = g->Style.FramePadding, ts = text_size(label, label_end(label)), pos = w->Cursor;
    bool hovered = item_add(id, v2(size.x > 0 ? size.x : ts.x + pad.x * 2, size.y > 0 ? size.y : frame_height())), deactivated;
    bool pressed = item_pressed(id, hovered, &deactivated);
    rect(w->DrawList, g->Last.Min, g->Last.Max, color(g->ActiveId == id && hovered ? ImGuiCol_ButtonActive : hovered ? ImGuiCol_ButtonHovered : ImGuiCol_Button));
    text(w->DrawList, font_size(), add(pos, pad), color(ImGuiCol_Text), label, label_end(label));
    UiItemSnapshot* it = record_item("button", "click", label);
    if (it) { it->Edited = pressed; it->Deactivated = deactivated; }
    return pressed;
}

bool ImGui_Checkbox(const char* label, bool* v)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImGuiID id = label_id(label);
    float box = frame_height(), pad = g->Style.FramePadding.y;
    ImVec2 pos = w->Cursor, ts = text_size(label, label_end(label));
    bool hovered = item_add(id, v2(box + g->Style.ItemSpacing.x + ts.x, box)), deactivated;
    bool pressed = item_pressed(id, hovered, &deactivated);
    if (pressed)
        *v = !*v;
    rect(w->DrawList, pos, add(pos, v2(box, box)), color(hovered ? ImGuiCol_FrameBgHovered : ImGuiCol_FrameBg));
    if (*v)
        rect(w->DrawList, add(pos, v2(pad, pad)), add(pos, v2(box - pad, box - pad)), color(ImGuiCol_CheckMark));
    text(w->DrawList, font_size(), v2(pos.x + box + g->Style.ItemSpacing.x, pos.y + pad), color(ImGuiCol_Text), label, label_end(label));
    UiItemSnapshot* it = record_item("checkbox", "toggle", label);
    if (it) {
        it->Checkable = true;
        it->Checked = *v;
        it->Edited = pressed;
        it->Deactivated = deactivated;
        it->Value = dup(*v ? "true" : "false", NULL);
    }
    return pressed;
}

/* A click on the combo opens or closes its popup, a click elsewhere closes it; while it is open
 * the items up to EndCombo go into a popup window below the combo. */
bool ImGui_BeginCombo(const char* label, const char* preview_value, ImGuiComboFlags flags)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImGuiID id = label_id(label);
    ImVec2 pad = g->Style.FramePadding, pos = w->Cursor, ts = text_size(label, label_end(label));
    float width = g->NextItemWidth > 0 ? g->NextItemWidth : font_size() * 12, h = frame_height();
    g->NextItemWidth = 0;
    bool hovered = item_add(id, v2(width + (ts.x > 0 ? g->Style.ItemSpacing.x + ts.x : 0), h));
    bool frame_hovered = hovered && g->MousePos.x < pos.x + width, deactivated;
    bool was_open = g->OpenComboId == id, pressed = item_pressed(id, frame_hovered, &deactivated);
    ImGuiID popup_id = hash("##Combo", 7, id);
    Window* popup = find_window(popup_id, "##Combo");
    if (pressed)
        g->OpenComboId = was_open ? 0 : id;
    else if (was_open && g->MouseClicked[0] && !frame_hovered && g->Hovered != popup)
        g->OpenComboId = 0;
    bool open = g->OpenComboId == id;

    rect(w->DrawList, pos, v2(pos.x + width, pos.y + h), color(frame_hovered ? ImGuiCol_FrameBgHovered : ImGuiCol_FrameBg));
    rect(w->DrawList, v2(pos.x + width - h, pos.y), v2(pos.x + width, pos.y + h), color(frame_hovered ? ImGuiCol_ButtonHovered : ImGuiCol_Button));
    if (preview_value)
        text(w->DrawList, font_size(), add(pos, pad), color(ImGuiCol_Text), preview_value, NULL);
    text(w->DrawList, font_size(), v2(pos.x + width + g->Style.ItemSpacing.x, pos.y + pad.y), color(ImGuiCol_Text), label, label_end(label));
    UiItemSnapshot* it = record_item("combo", "open", label);
    if (it) { it->ToggledOpen = open != was_open; it->Deactivated = deactivated; }
    if (!open) {
        g->HasNextConstraints = false; /* the constraints were for the popup */
        return false;
    }
    g->HasNextPos = true;
    g->NextPos = v2(pos.x, pos.y + h);
    g->NextPivot = v2(0, 0);
    if (!g->HasNextConstraints) {
        g->HasNextConstraints = true;
        g->NextMax = v2(INFINITY, INFINITY);
    }
    g->NextMin = v2(width, 0);
    begin_window(popup, &g->Lists[LIST_POPUPS], w, 0);
    return true;
}

void ImGui_EndCombo(void) { ImGui_End(); }

/* A selectable spans the window's width; a click in a combo's popup also closes it. */
bool ImGui_SelectableEx(const char* label, bool selected, ImGuiSelectableFlags flags, ImVec2 size)
{
    ImGuiContext* g = GImGui;
    Window* w = current();
    ImGuiID id = label_id(label);
    ImVec2 pos = w->Cursor, ts = text_size(label, label_end(label));
    float width = fmaxf(w->Size.x - (w->Cursor.x - w->Pos.x) - g->Style.WindowPadding.x, fmaxf(ts.x, w->MinSize.x - g->Style.WindowPadding.x * 2));
    bool hovered = item_add(id, v2(size.x > 0 ? size.x : width, size.y > 0 ? size.y : font_size())), deactivated;
    bool pressed = item_pressed(id, hovered, &deactivated);
    if (pressed && w->Popup)
        g->OpenComboId = 0;
    if (selected || hovered)
        rect(w->DrawList, g->Last.Min, g->Last.Max, color(hovered ? ImGuiCol_HeaderHovered : ImGuiCol_Header));
    text(w->DrawList, font_size(), pos, color(ImGuiCol_Text), label, label_end(label));
    UiItemSnapshot* it = record_item("selectable", "select", label);
    if (it) { it->Edited = it->ToggledSelection = pressed; it->Deactivated = deactivated; }
    return pressed;
}

/* The tooltip is drawn above everything, beside the mouse. */
void ImGui_SetTooltip(const char* fmt)
{
    ImGuiContext* g = GImGui;
    ImDrawList* dl = &g->Lists[LIST_POPUPS];
    ImVec2 pad = g->Style.WindowPadding, pos = add(g->MousePos, v2(16, 8)), ts = text_size(fmt, NULL);
    rect(dl, pos, add(pos, v2(ts.x + pad.x * 2, ts.y + pad.y * 2)), color(ImGuiCol_PopupBg));
    text(dl, font_size(), add(pos, pad), color(ImGuiCol_Text), fmt, NULL);
}

void ImGui_SetItemDefaultFocus(void) {} /* no keyboard navigation */
bool ImGui_IsItemHovered(ImGuiHoveredFlags flags) { return GImGui->Last.Hovered; }
ImGuiID ImGui_GetItemID(void) { return GImGui->Last.Id; }

/* ---- list clipper: every row in one step ---- */

void ImGuiListClipper_Begin(ImGuiListClipper* self, int items_count, float items_height)
{
    self->ItemsCount = items_count;
    self->DisplayStart = self->DisplayEnd = 0;
}

bool ImGuiListClipper_Step(ImGuiListClipper* self)
{
    if (self->DisplayEnd < self->ItemsCount) {
        self->DisplayStart = 0;
        self->DisplayEnd = self->ItemsCount;
        return true;
    }
    self->ItemsCount = -1;
    return false;
}

void ImGuiListClipper_IncludeItemByIndex(ImGuiListClipper* self, int item_index) {}

/* ---- draw list API ---- */

/* Corners are square and lines are quads: no rounding, joints or anti-aliasing. */
void ImDrawList_AddRectFilledEx(ImDrawList* self, ImVec2 p_min, ImVec2 p_max, ImU32 col, float rounding, ImDrawFlags flags)
{
    rect(self, p_min, p_max, col);
}

void ImDrawList_AddLineEx(ImDrawList* self, ImVec2 p1, ImVec2 p2, ImU32 col, float thickness, ImDrawFlags flags)
{
    float dx = p2.x - p1.x, dy = p2.y - p1.y, len = sqrtf(dx * dx + dy * dy);
    if (len == 0) return;
    float nx = -dy / len * thickness * 0.5f, ny = dx / len * thickness * 0.5f;
    quad(self, v2(p1.x + nx, p1.y + ny), v2(p2.x + nx, p2.y + ny), v2(p2.x - nx, p2.y - ny), v2(p1.x - nx, p1.y - ny), col);
}

/* No wrapping and no fine clipping. */
void ImDrawList_AddTextImFontPtrEx(ImDrawList* self, ImFont* font, float font_size, ImVec2 pos, ImU32 col, const char* text_begin, const char* text_end, float wrap_width, const ImVec4* cpu_fine_clip_rect)
{
    text(self, font_size > 0 ? font_size : font ? font->Size : DEFAULT_FONT_SIZE, pos, col, text_begin, text_end);
}
