/*
 * Linear scan for the first key whose time lies within a tolerance of a given time.
 */
using System.Text.Json;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

internal static class KeyframeTimeOperations
{
    internal static int FindIndexNear<T>(
        System.Collections.Generic.IReadOnlyList<T> keys,
        float time,
        Func<T, float> getTime,
        float tolerance)
    {
        // The lowest matching index wins; with DiscreteClip.Set's 0.01, time 2.0 matches a key at
        // 2.008; -1 means none.
        for (var index = 0; index < keys.Count; index++)
        {
            if (IsNear(getTime(keys[index]), time, tolerance))
            {
                return index;
            }
        }
        return -1;
    }

    private static bool IsNear(float left, float right, float tolerance)
    {
        return MathF.Abs(left - right) <= tolerance;
    }
}
