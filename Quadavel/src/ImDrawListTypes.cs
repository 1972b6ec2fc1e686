/*
 * Declares blittable mirrors of draw-list structures (command, command header, vertex, 16-bit
 * index, splitter), the draw flag enum, and a callback delegate that takes draw-list and command
 * pointer wrappers. Sequential layout makes each struct's memory layout follow its declaration
 * order, so fields must not be reordered, added or removed unless every reader of that memory
 * changes to match.
 */
namespace Quadavel;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public delegate void ImDrawCallback(ImDrawListPtr dl, ImDrawCmdPtr cmd);

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawCmd
{
    public Quadavel.Common.Numerics.Vec4 ClipRect;
    public ImTextureRef  TexRef;
    public uint VtxOffset;
    public uint IdxOffset;
    public uint ElemCount;
    /// <summary>
    /// Kept as a raw address-sized integer rather than a delegate field, which keeps the struct
    /// blittable; calling it needs an explicit conversion to a callable.
    /// </summary>
    public nint UserCallback;
    public unsafe void * UserCallbackData;
    public int UserCallbackDataSize;
    public int UserCallbackDataOffset;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawCmdHeader
{
    /// <summary>
    /// Repeats the first three fields of ImDrawCmd with the same types and in the same order, so a
    /// header matches the leading part of a command's layout.
    /// </summary>
    public Quadavel.Common.Numerics.Vec4 ClipRect;
    public ImTextureRef  TexRef;
    public uint VtxOffset;
}

[System.Flags]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public enum ImDrawFlags
{
    None = 0,
    /// <summary>
    /// The corner rounding bits occupy bits 4 to 8; bits 0 to 3 have no name and fall under
    /// InvalidMask_.
    /// </summary>
    RoundTopLeft = (1 << 4), // 0x10
    RoundTopRight = (1 << 5), // 0x20
    RoundBottomLeft = (1 << 6), // 0x40
    RoundBottomRight = (1 << 7), // 0x80
    RoundNone = (1 << 8), // 0x100
    /// <summary>
    /// 0xF0 is the four corner bits OR-ed together, and RoundNone is a separate bit, so RoundAll
    /// and RoundNone share no bit.
    /// </summary>
    RoundAll = 0xF0, // RoundTopLeft | RoundTopRight | RoundBottomLeft | RoundBottomRight
    RoundTop = RoundTopLeft | RoundTopRight,
    RoundBottom = RoundBottomLeft | RoundBottomRight,
    RoundLeft = RoundTopLeft | RoundBottomLeft,
    RoundRight = RoundTopRight | RoundBottomRight,
    Closed = (1 << 9), // 0x200
    JoinMiter = (1 << 10), // 0x400
    CapSquare = (1 << 11), // 0x800
    AAFill = (1 << 12), // 0x1000
    AALines = (1 << 13), // 0x2000
    AALineEnds = (1 << 14), // 0x4000
    /// <summary>
    /// Stroke placement is a multi-bit field rather than independent flags: StrokeCenterBiased
    /// (0x60000) contains StrokeInside, so HasFlag(StrokeInside) is also true for it. To tell the
    /// modes apart, compare (flags &amp; StrokeMask_) for equality.
    /// </summary>
    StrokeInside = (1 << 17), // 0x20000
    StrokeCenter = (1 << 18), // 0x40000
    StrokeCenterBiased = StrokeCenter | StrokeInside, // 0x60000
    StrokeOutside = (1 << 19), // 0x80000
    StrokeLegacy = 0xE0000, // StrokeCenter | StrokeInside | StrokeOutside
    TextNoPixelSnap = (1 << 20), // 0x100000
    UseTexForRoundCorners = (1 << 21), // 0x200000
    UseVtxOffset = (1 << 22), // 0x400000
    AllowTexForRoundCorners_ = (1 << 23), // 0x800000
    /// <summary>
    /// 0x1F0 is RoundAll (0xF0) plus RoundNone (0x100), which covers every rounding bit.
    /// </summary>
    RoundMask_ = 0x1F0,
    /// <summary>
    /// 0x7E71F0 breaks down as RoundMask_ 0x1F0, the three AA bits 0x7000, the stroke bits 0xE0000
    /// and bits 20 to 22 (0x700000); Closed, JoinMiter and CapSquare are left out.
    /// </summary>
    AllowInPushScope_ = 0x7E71F0,
    /// <summary>
    /// Equals AllowInPushScope_ plus AllowTexForRoundCorners_ (0x800000).
    /// </summary>
    AllowInFrameScope_ = 0xFE71F0,
    StrokeMask_ = StrokeLegacy,
    /// <summary>
    /// Covers bits 0 to 3 and the sign bit, which no named member uses; unchecked is needed because
    /// the literal 0x8000000F is larger than int.MaxValue.
    /// </summary>
    InvalidMask_ = unchecked((int)0x8000000F),
}

[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawIdx
{
    /// <summary>
    /// A single ushort, so an index can only reach vertices 0 to 65535.
    /// </summary>
    private readonly ushort _value;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawListSplitter
{
    public int _Current;
    public int _Count;
    public ImVector _Channels;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawVert
{
    public Quadavel.Common.Numerics.Vec2 Pos;
    public Quadavel.Common.Numerics.Vec2 Uv;
    public uint Col;
}

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
[System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
public partial struct ImDrawVertPtr
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Mirroring ImGui's naming style")]
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private unsafe readonly ImDrawVert* _nativePtr;
}
