using System;
using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>
/// Type-Widening-Tabelle: Core-seitig, hart kodiert.
/// </summary>
public static class PortWidening
{
    /// <summary>
    /// Pairs are directional: int to float is allowed, float to int is rejected.
    /// </summary>
    private static readonly HashSet<(Type From, Type To)> Allowed = new()
    {
        (typeof(int),   typeof(float)),
        (typeof(int),   typeof(double)),
        (typeof(float), typeof(double)),
    };

    /// <summary>
    /// Any source type may link into an object target.
    /// </summary>
    public static bool IsAllowed(Type from, Type to) =>
        to == typeof(object) // any Object can be linked to an out port, it is usefull, for example for render fail states
        || Allowed.Contains((from, to));
}
