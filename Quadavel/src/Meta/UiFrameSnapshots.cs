/*
 * Immutable records capture one UI frame: its index, plus each window's ids for parent, root and
 * viewport, its position, size, flags and focus or visibility state.
 */
using System.Collections.Immutable;
using Quadavel.Common.Numerics;

namespace Quadavel.Meta;

public sealed record UiFrameSnapshot(int FrameIndex, ImmutableArray<UiWindowSnapshot> Windows, ImmutableArray<UiItemSnapshot> Items)
{
    /// <summary>
    /// Frame-zero instance with no windows or items, shared by every caller.
    /// </summary>
    public static UiFrameSnapshot Empty { get; } = new(0, ImmutableArray<UiWindowSnapshot>.Empty, ImmutableArray<UiItemSnapshot>.Empty);
}

public sealed record UiWindowSnapshot(uint Id, uint ParentWindowId, uint RootWindowId, uint ViewportId, Vec2 Pos, Vec2 Size, ImGuiWindowFlags WindowFlags, ImGuiChildFlags ChildFlags, int BeginOrderWithinContext, bool SubmittedThisFrame, bool ContentVisible, bool Focused, bool Hovered, bool Collapsed, string? Name);
