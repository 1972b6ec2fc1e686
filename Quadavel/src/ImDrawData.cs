/*
 * Mirrors a per-frame draw data block field by field: a validity byte, a frame counter, total
 * index and vertex counts, the command list vector, display geometry, the owner viewport and a
 * pointer to a texture vector.
 */
namespace Quadavel;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawData
{
    public byte Valid;
    public int FrameCount;
    public int TotalIdxCount;
    public int TotalVtxCount;
    public ImVector CmdLists;
    public Quadavel.Common.Numerics.Vec2 DisplayPos;
    public Quadavel.Common.Numerics.Vec2 DisplaySize;
    public Quadavel.Common.Numerics.Vec2 FramebufferScale;
    public unsafe ImGuiViewport* OwnerViewport;
    public unsafe ImVector * Textures;
}
