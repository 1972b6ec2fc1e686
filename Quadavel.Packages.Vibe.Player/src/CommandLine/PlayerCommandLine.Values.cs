/*
 * Turns option value strings into typed values. Each returns null for malformed or out-of-range
 * input, and the option's Apply then rejects it.
 */
using System;

namespace Quadavel.Packages.Vibe.Player.CommandLine;

public static partial class PlayerCommandLine
{
    private static (int Width, int Height)? ParseResolution(string? value)
    {
        var parts = value?.Split('x', 'X');
        // "1920x1080" or "1920X1080" gives (1920, 1080). Null, "1920" or "1x2x3" fail the two-part
        // pattern, and each side must be 1 to 16384.
        if (parts is not [var width, var height] || !int.TryParse(width, out var w) || !int.TryParse(height, out var h))
            return null;
        return w > 0 && w <= 16384 && h > 0 && h <= 16384 ? (w, h) : null;
    }

    private static bool? ParseOnOff(string? value) => value?.ToLowerInvariant() switch
    {
        "on" => true,
        "off" => false,
        _ => null
    };

    private static int? ParseIndex(string? value) => int.TryParse(value, out var n) && n >= 0 ? n : null;

    private static int? ParseMsaa(string? value) => int.TryParse(value, out var n) && Array.IndexOf(MsaaSampleCounts, n) >= 0 ? n : null;
}
