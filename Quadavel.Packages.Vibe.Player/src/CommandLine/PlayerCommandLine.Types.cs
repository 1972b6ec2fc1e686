using System;
using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.CommandLine;

public static partial class PlayerCommandLine
{
    /// <summary>Where an option is understood.</summary>
    [Flags]
    public enum Platforms { Desktop = 1, Wasm = 2, All = Desktop | Wasm }

    /// <summary>The parsed options and any complaints about what was not understood.</summary>
    public sealed record Result(PlayerOptions Options, IReadOnlyList<string> Errors);

    /// <summary>
    /// A null ValueHint makes the option a flag that takes no value. Apply returns null when the
    /// value is invalid, and the options then stay unchanged.
    /// </summary>
    private sealed record Option(
        string Name,
        string[] Aliases,
        string? ValueHint,
        string Help,
        Platforms Platforms,
        Func<PlayerOptions, string?, PlayerOptions?> Apply);
}
