namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Freezes time:
/// every moment shows the same still frame, and time does
/// not move on.
/// </summary>
public sealed class HoldTimeTransform : TimeTransform
{
    private double frozenSeconds;

    public HoldTimeTransform(double frozenSeconds)
    {
        this.frozenSeconds = frozenSeconds;
    }

    /// <summary>
    /// The input time is ignored.
    /// </summary>
    public override double Apply(double seconds) => frozenSeconds;

    /// <summary>
    /// A zero delta keeps anything that adds up deltas standing still.
    /// </summary>
    public override double TransformDelta(double seconds, double realDelta) => 0;
}
