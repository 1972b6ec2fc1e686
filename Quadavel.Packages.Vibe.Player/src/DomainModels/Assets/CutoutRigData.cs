using System;
using System.Collections.Generic;
using System.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

/// <summary>
/// The authored content of a Spine cutout rig: skeleton bones, draw-order slots, the attachments those slots
/// start with, and the baked clips that animate them. It is pose-independent — it is the rig's definition —
/// so it lives on the asset itself.
/// </summary>
public sealed class CutoutRigData
{
    private readonly IReadOnlyList<CutoutBone> _bones;
    private readonly IReadOnlyList<CutoutSlot> _slots;

    /// <summary>
    /// Positions in this list are what CutoutBone.ParentIndex and CutoutSlot.BoneIndex refer to, so
    /// reordering bones breaks those references.
    /// </summary>
    public required IReadOnlyList<CutoutBone> Bones { init => _bones = value; }

    /// <summary>
    /// Slot indices in clip data (SlotColors, SlotAttachments, DrawOrder) refer to positions in
    /// this list.
    /// </summary>
    public required IReadOnlyList<CutoutSlot> Slots { init => _slots = value; }

    /// <summary>
    /// The attachment on each slot at export time (<see cref="CutoutSlot.SetupAttachmentIndex"/> per slot);
    /// the setup state a clip's first key or an unkeyed passage falls back to.
    /// </summary>
    public required IReadOnlyList<CutoutAttachment> Attachments { get; init; }

    /// <summary>
    /// Optional: a rig built without clips gets an empty array rather than null.
    /// </summary>
    public IReadOnlyList<CutoutClip> Clips { init => _clips = value; }

    private readonly IReadOnlyList<CutoutClip> _clips = Array.Empty<CutoutClip>();
}

/// <summary>A value authored at a time — the unit a clip batches its keys in.</summary>
public readonly record struct CutoutStepKey<T>(float Time, T Value);

/// <summary>
/// Spine's bone transform decomposed into the values the authoring format keys:
/// position, rotation, per-axis scale and shear.
/// </summary>
public readonly record struct CutoutBonePose(
    float X, float Y, float Rotation, float ScaleX, float ScaleY, float Shear);

/// <summary>
/// A skeleton bone: its parent (-1 at a root) and the setup pose its clips animate.
/// </summary>
public sealed record CutoutBone(string Name, int ParentIndex, CutoutBonePose SetupPose);

/// <summary>
/// A drawable slot: the bone driving it, the attachment the setup state starts with,
/// its setup tint and its blend mode.
/// </summary>
public sealed record CutoutSlot(string Name, int BoneIndex, int SetupAttachmentIndex,
    Vector4 SetupColor, BlendMode BlendMode);

/// <summary>
/// One attachment in the export: the image it draws, its quad size, transform offset
/// relative to its slot's bone, and base tint.
/// </summary>
public sealed record CutoutAttachment(
    string ImageName, float Width, float Height, CutoutBonePose Offset, Vector4 Color);

/// <summary>
/// A baked animation: per-frame bone poses and slot colors, plus attachment switches and
/// draw-order changes kept as step keys.
/// </summary>
public sealed class CutoutClip
{
    private readonly string _name;
    private readonly float _duration;
    private readonly float _frameRate;
    /// <summary>
    /// One flat array holds every bone's frames, not an array per bone.
    /// </summary>
    private readonly CutoutBonePose[] _bonePoses;
    private readonly Vector4[] _slotColors;
    private readonly bool[] _heldSegments;
    /// <summary>
    /// The outer index is the slot index; each inner array holds that slot's own keys.
    /// </summary>
    private readonly CutoutStepKey<int>[][] _slotAttachments;
    /// <summary>
    /// Each key holds a complete ordering rather than a change, and the array is kept by reference.
    /// </summary>
    private readonly CutoutStepKey<int[]>[] _drawOrder;

    public required string Name { init => _name = value; }

    public required float Duration { init => _duration = value; }

    public required float FrameRate { init => _frameRate = value; }

    /// <summary>Per bone, per frame.</summary>
    public required CutoutBonePose[] BonePoses { init => _bonePoses = value; }

    /// <summary>Per slot, per frame.</summary>
    public required Vector4[] SlotColors { init => _slotColors = value; }

    public required bool[] HeldSegments { init => _heldSegments = value; }

    /// <summary>
    /// Per slot, that slot's attachment keys.
    /// </summary>
    public required CutoutStepKey<int>[][] SlotAttachments { init => _slotAttachments = value; }

    /// <summary>
    /// The draw order per time, as slot indices rear-to-front.
    /// </summary>
    public required CutoutStepKey<int[]>[] DrawOrder { init => _drawOrder = value; }
}
