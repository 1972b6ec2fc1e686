using System;
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>Resolves a <see cref="RenderTargetSizeMode"/> against a frame size in pixels.</summary>
public static class RenderTargetSizing
{
    /// <summary>
    /// The pixel size of a target with this size mode, given the output frame's size
    /// (<paramref name="frame"/>), its scale (<paramref name="scale"/>) and the fixed size to
    /// fall back on for any other mode.
    /// </summary>
    public static (int Width, int Height) Resolve(RenderTargetSizeMode mode, Vector2 frame, float scale, int fixedWidth, int fixedHeight)
    {
        // Any mode other than MatchFrame and FrameScale uses the fixed size.
        var (w, h) = mode switch
        {
            RenderTargetSizeMode.MatchFrame => (frame.X, frame.Y),
            RenderTargetSizeMode.FrameScale => (frame.X * scale, frame.Y * scale),
            _ => ((float) fixedWidth, (float) fixedHeight),
        };
        // Rounds and then clamps to at least 1, so a zero or tiny frame never gives an empty
        // target. For example, 1920×1080 at scale 0.25 gives 480×270, and scale 0.0001 gives 1×1.
        return (Math.Max(1, (int) MathF.Round(w)), Math.Max(1, (int) MathF.Round(h)));
    }
}
