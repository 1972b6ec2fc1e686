/*
 * Immutable record of one UI item as captured in a frame: the owning window and item IDs, the ID
 * stack, optional text fields, the rectangle, raw flag integers and boolean state bits.
 */
using System;
using System.Collections.Immutable;
using Quadavel.Common.Numerics;

namespace Quadavel.Meta;

public sealed record UiItemSnapshot(
    uint WindowId,
    uint Id,
    ImmutableArray<uint> IdStack,
    string? Label,
    string? Name,
    string? Role,
    string? Action,
    string? Value,
    Vec2 RectMin,
    Vec2 RectMax,
    int ItemFlags,
    int StatusFlags,
    bool Visible,
    bool Hovered,
    bool Active,
    bool Focused,
    bool Disabled,
    bool Openable,
    bool Open,
    bool Checkable,
    bool Checked,
    bool Selected,
    bool Inputable,
    bool Edited,
    bool Deactivated,
    bool ToggledOpen,
    bool ToggledSelection);
