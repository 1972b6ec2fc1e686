// The command line. Parsing is pure: it turns the arguments into
// PlayerOptions plus whatever it could not understand, and OutputFor
// decides what to print.

using System.Collections.Generic;
using System.Linq;

namespace Quadavel.Packages.Vibe.Player.CommandLine;

/// <summary>Parses the player's command line and words its help and version output.</summary>
public static partial class PlayerCommandLine
{
    /// <summary>Every option, in the order they are documented in.</summary>
    private static readonly Option[] Options =
    [
        new("help", ["-h", "-?"], null, "Show this overview.", Platforms.All, (o, _) => o with { ShowHelp = true }),
        new("version", [], null, "Show the player version.", Platforms.All, (o, _) => o with { ShowVersion = true }),
        new("profile", [], null, "Record operator diagnostics and load timings.", Platforms.All, (o, _) => o with { Profile = true }),
        new("stats", [], null, "Show frame times and render counters; T dumps operator timings.", Platforms.All, (o, _) => o with { Stats = true }),
        new("windowed", [], null, "Run in a window.", Platforms.Desktop, (o, _) => o with { Fullscreen = false }),
        new("fullscreen", [], null, "Run in fullscreen.", Platforms.Desktop, (o, _) => o with { Fullscreen = true }),
        new("resolution", [], "WxH", "Window or fullscreen size in pixels.", Platforms.Desktop, (o, v) => ParseResolution(v) is { } r ? o with { Resolution = r } : null),
        new("vsync", [], "on|off", "Turn vertical sync on or off.", Platforms.Desktop, (o, v) => ParseOnOff(v) is { } on ? o with { Vsync = on } : null),
        new("msaa", [], "N", "Multisample count: 0, 2, 4 or 8.", Platforms.Desktop, (o, v) => ParseMsaa(v) is { } n ? o with { Msaa = n } : null),
        new("log", [], "FILE", "Write the console output to FILE.", Platforms.Desktop, (o, v) => string.IsNullOrWhiteSpace(v) ? null : o with { LogFile = v }),
        new("assets-dump", [], "DIR", "Write the demo's assets to DIR and exit.", Platforms.Desktop, (o, v) => string.IsNullOrWhiteSpace(v) ? null : o with { DumpAssetsDir = v }),
        new("monitor", [], "N", "Open on monitor N (0 is the first).", Platforms.Desktop, (o, v) => ParseIndex(v) is { } n ? o with { Monitor = n } : null),
        new("skip-launcher", [], null, "Start right away without the launcher.", Platforms.Desktop, (o, _) => o with { SkipLauncher = true }),
        new("reset-settings", [], null, "Forget the launcher choices stored for this demo.", Platforms.Desktop, (o, _) => o with { ResetSettings = true }),
    ];

    /// <summary>
    /// ParseMsaa accepts only these counts, and the msaa help text lists the same values, so the
    /// two must change together.
    /// </summary>
    private static readonly int[] MsaaSampleCounts = [0, 2, 4, 8];

    /// <summary>Turns the arguments into options plus everything it could not understand.</summary>
    public static Result Parse(IEnumerable<string> args, Platforms platform)
    {
        var options = new PlayerOptions();
        var errors = new List<string>();
        // The queue is shared with ParseNext, which removes the option and, when it takes one, its
        // separate value. Each call removes at least one token, so the loop ends.
        var queue = new Queue<string>(args);
        // Each Apply builds a new record with "with", so later arguments override earlier ones.
        // For example, "--windowed --fullscreen" ends up fullscreen.
        while (queue.Count > 0)
            options = ParseNext(queue, platform, options, errors);
        // Errors are kept in the order their arguments appeared.
        return new Result(options, errors);
    }

    public static string HelpText(Platforms platform)
    {
        // Only options whose flags include the platform are listed. For Wasm the Desktop-only
        // options drop out, while passing All keeps only the options marked All.
        var options = Options.Where(o => o.Platforms.HasFlag(platform)).Select(DescribeOption).ToArray();
        // The widest names column sets the padding so help texts line up. On Desktop that is
        // "--assets-dump DIR", 17 characters.
        var namesWidth = options.Max(l => l.Names.Length);
        var builder = new System.Text.StringBuilder($"{HeaderText()}\n\nOptions:\n");
        foreach (var (names, help) in options)
            builder.Append($"  {names.PadRight(namesWidth)}  {help}\n");
        // The equality check means the licenses note appears for Desktop alone, not for Wasm or
        // All.
        if (platform == Platforms.Desktop)
            builder.Append("\nThird-party licenses: attributions.txt, next to this program.\n");
        return builder.ToString();
    }

    /// <summary>What main should show, or null when it should start.</summary>
    public static string? OutputFor(Result result, Platforms platform)
    {
        // Output order is errors first, then the version, then the help.
        var lines = result.Errors.ToList();
        if (result.Options.ShowVersion)
            lines.Add(VersionText());
        // Any error also prints the help, so a mistyped option shows the valid ones.
        if (result.Errors.Count > 0 || result.Options.ShowHelp)
            lines.Add(HelpText(platform));
        // Null tells main to start the player. For example, no arguments give no errors and no
        // flags, so the result is null, while "--version" alone returns just the version text.
        return lines.Count > 0 ? string.Join('\n', lines) : null;
    }
}
