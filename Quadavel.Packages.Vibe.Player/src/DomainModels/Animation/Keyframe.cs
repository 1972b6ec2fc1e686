/*
 * Declares an immutable keyframe record and the (port, component) value key under which
 * AnimationTimeline stores and replaces each clip.
 */
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

public sealed record Keyframe(
    float Time,
    float Value,
    InterpolationKind Kind,
    float TangentInX,
    float TangentInY,
    float TangentOutX,
    float TangentOutY);

public readonly record struct PortComponentKey(
    Port Port,
    int Component);
