namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>How a keyframe's value is reached from the one before.</summary>
public enum InterpolationKind
{
    Step,
    Linear,
    Bezier
}
