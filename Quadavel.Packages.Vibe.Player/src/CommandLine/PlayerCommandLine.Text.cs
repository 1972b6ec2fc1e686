/*
 * Builds the version text and the help header from PlayerBuildInfo and ReleaseProvenance, and
 * parses one argument at a time for Parse. ParseNext takes the next token from the shared queue
 * and splits off any attached "=value". It then finds the option for the platform, takes the
 * following token as its value if needed, and applies it. Each failure adds an error message and
 * returns the options unchanged, so parsing carries on. Names and aliases match
 * case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Quadavel.Packages.Vibe.Player;

namespace Quadavel.Packages.Vibe.Player.CommandLine;

public static partial class PlayerCommandLine
{
    /// <summary>The version lines: demo and engine build, provenance, toolchain and packaging.</summary>
    public static string VersionText()
    {
        // Commit, configuration and process architecture joined by a bar, then the commit date as
        // year-month-day.
        var build = $"{PlayerBuildInfo.Commit}, {PlayerBuildInfo.Configuration}|{RuntimeInformation.ProcessArchitecture}, {PlayerBuildInfo.CommitDate:yyyy-MM-dd}";
        // With no demo version the build stands alone in parentheses; with one, the build is
        // labeled as the engine's and follows the version.
        var headline = PlayerBuildInfo.DemoVersion.Length == 0
            ? $"{PlayerBuildInfo.DemoName} ({build})"
            : $"{PlayerBuildInfo.DemoName} {PlayerBuildInfo.DemoVersion} (engine {build})";
        string[] lines = [headline, ProvenanceText(), BuildText(), OptionsText()];
        // Lines with no text are dropped, so missing provenance, build or packaging details leave
        // no blank lines.
        return string.Join('\n', lines.Where(l => l.Length > 0));
    }

    private static string HeaderText()
    {
        var name = PlayerBuildInfo.DemoVersion.Length == 0 ? PlayerBuildInfo.DemoName : $"{PlayerBuildInfo.DemoName} v{PlayerBuildInfo.DemoVersion}";
        var provenance = ProvenanceText();
        // The pattern is false for null as well as empty, so the header is just the name unless
        // there is provenance to show.
        return provenance is { Length: > 0 } ? $"{name}\n{provenance}" : name;
    }

    private static string ProvenanceText() =>
        ReleaseProvenance.Describe(PlayerBuildInfo.Provenance, PlayerBuildInfo.ProvenanceTool, PlayerBuildInfo.CommitDateUtc);

    private static string BuildText() =>
        ReleaseProvenance.BuildLine(PlayerBuildInfo.ToolVersions, PlayerBuildInfo.RuntimeIdentifier, PlayerBuildInfo.ExecutableHash);

    private static string OptionsText() => ReleaseProvenance.OptionsLine(PlayerBuildInfo.Packaging);

    private static PlayerOptions ParseNext(Queue<string> queue, Platforms platform, PlayerOptions options, List<string> errors)
    {
        var arg = queue.Dequeue();
        // For example "--msaa=4" gives ("--msaa", "4"), and "--log=a=b" gives ("--log", "a=b"),
        // since only the first '=' splits.
        var (token, value) = SplitAtEquals(arg);
        var option = FindOption(token, platform);
        if (option is null)
        {
            errors.Add($"Unknown option '{arg}'.");
            return options;
        }

        var hint = option.ValueHint;
        // An attached value wins over the next token, and DequeueValue skips a next token that
        // starts with '-', so "--monitor -1" reports a missing value. Options without a hint
        // always get null, even when "=value" was attached.
        var optionValue = hint is null ? null : value ?? DequeueValue(queue);
        if (hint is not null && optionValue is null)
        {
            errors.Add($"Option '--{option.Name}' needs a value ({hint}).");
            return options;
        }
        // Apply returns null to reject the value. The error below then keeps the previous options.
        var applied = option.Apply(options, optionValue);
        if (applied is not null)
            return applied;
        errors.Add($"Invalid value '{optionValue}' for '--{option.Name}' (expected {hint}).");
        return options;
    }

    private static (string Token, string? Attached) SplitAtEquals(string arg)
    {
        var at = arg.IndexOf('=');
        return at >= 0 ? (arg[..at], arg[(at + 1)..]) : (arg, null);
    }

    /// <summary>The option a command line token names on this platform, or null.</summary>
    private static Option? FindOption(string token, Platforms platform) =>
        Options.FirstOrDefault(o => o.Platforms.HasFlag(platform) && Matches(o, token, platform));

    /// <summary>
    /// For example, on Wasm "msaa" and "--msaa" both match. On Desktop only "--msaa" matches, or an
    /// alias.
    /// </summary>
    private static bool Matches(Option option, string token, Platforms platform) =>
        // JavaScript drops the leading dashes from entry point arguments.
        platform == Platforms.Wasm && !token.StartsWith('-')
            ? option.Name.Equals(token, StringComparison.OrdinalIgnoreCase)
            : token.Equals($"--{option.Name}", StringComparison.OrdinalIgnoreCase) || option.Aliases.Contains(token, StringComparer.OrdinalIgnoreCase);

    /// <summary>The space separated value an option takes when it did not come attached.</summary>
    private static string? DequeueValue(Queue<string> queue) => queue.Count > 0 && !queue.Peek().StartsWith('-') ? queue.Dequeue() : null;

    private static (string Names, string Help) DescribeOption(Option option)
    {
        // Aliases come before the long name, for example "-h, -?, --help".
        var names = string.Join(", ", option.Aliases.Append($"--{option.Name}"));
        var hint = option.ValueHint;
        // The value hint follows the names, for example "--resolution WxH".
        return (hint is null ? names : $"{names} {hint}", option.Help);
    }
}
