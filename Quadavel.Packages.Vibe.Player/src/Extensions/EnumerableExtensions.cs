using System;
using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.Extensions;

/// <summary>
/// Collection side effects as plain calls - pure sugar for the loops they replace, and reusable by the wider codebase
/// rather than by each caller reinventing the same helper.
/// </summary>
public static class EnumerableExtensions
{
    /// <summary>
    /// Items run in enumeration order. If the action throws, the loop stops with the earlier items
    /// already processed.
    /// </summary>
    public static void Apply<T>(this IEnumerable<T> enumerable, Action<T> action)
    {
        foreach (var item in enumerable)
        {
            action(item);
        }
    }

    /// <summary>
    /// Overload for read-only lists, so calls on them resolve without ambiguity.
    /// </summary>
    public static void Apply<T>(this IReadOnlyList<T> list, Action<T> action)
    {
        foreach (var item in list)
        {
            action(item);
        }
    }
}
