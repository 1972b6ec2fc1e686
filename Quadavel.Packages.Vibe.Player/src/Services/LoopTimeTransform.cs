namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Wraps time into <c>[start, start + duration)</c>.
/// </summary>
/// <param name="start"> Loop-range start time, in seconds. </param>
/// <param name="duration"> Loop-range length, in seconds. </param>
public sealed class LoopTimeTransform(double start, double duration)
    : TimeTransform
{
    /// <summary>
    /// Adding duration before the second modulo keeps times before start inside the range: start 2,
    /// duration 4, seconds 1 gives 5.
    /// </summary>
    public override double Apply(double seconds) => start + (((seconds - start) % duration) + duration) % duration;

    public override double TransformDelta(double seconds, double realDelta) => realDelta;
}
