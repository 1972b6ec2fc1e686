using System;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Maps loading progress onto a timeline: the eased fraction of its
/// duration, so the loader's animation in and out spans the whole load.
/// Pure, so the mapping is testable apart from the time bookkeeping
/// around it.
/// </summary>
internal static class LoaderTimeline
{
    /// <summary>
    /// Smoothstep t²(3−2t) scaled to the duration. Progress 0.25 gives 0.15625 of it, and 0.5 gives
    /// exactly half.
    /// </summary>
    public static double TimeAt(float progress, float duration)
    {
        // A non-positive duration always maps to time 0.
        if (duration <= 0) return 0;

        float t = Math.Clamp(progress, 0f, 1f);

        //  Ease in and out: a linear mapping reads as a mechanical counter.
        return t * t * (3f - 2f * t) * duration;
    }
}
