namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Folds time into a triangle wave: forward for one half-period, then backward for the next.
/// </summary>
/// <param name="offset"> Time, in seconds, that maps to <c>0</c> on the output side. </param>
/// <param name="halfPeriod"> Seconds per forward-or-backward range. </param>
public sealed class MirrorTimeTransform(double offset, double halfPeriod)
    : TimeTransform
{
    public override double Apply(double seconds)
    {
        var u = seconds - offset;
        var period = 2.0 * halfPeriod;
        // Uses the same double modulo as the loop transform, so times before offset fold
        // correctly.
        var folded = ((u % period) + period) % period;
        // With offset 0 and halfPeriod 2, seconds 3 folds to 3 and maps back to 4 - 3 = 1.
        return offset + (folded < halfPeriod ? folded : period - folded);
    }

    public override double TransformDelta(double seconds, double realDelta)
    {
        var u = seconds - offset;
        var period = 2.0 * halfPeriod;
        var folded = ((u % period) + period) % period;
        // The delta is negative on the backward half, so consumers see time running in reverse
        // there.
        return folded < halfPeriod ? realDelta : -realDelta;
    }
}
