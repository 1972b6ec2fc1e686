namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// At 120 beats per minute a beat lasts 60 / 120 = 0.5 s.
/// </summary>
public sealed class BeatClock
{
    /// <summary>
    /// In beats per minute, the tempo of the film, so that the
    /// length of a beat is exactly 0.5 s.
    /// </summary>
    private double bpm = 120.0;
}
