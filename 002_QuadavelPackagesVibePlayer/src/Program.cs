using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.CommandLine;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player;

/// <summary>The desktop start: the command line, then the window and the demo.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var result = PlayerCommandLine.Parse(args, PlayerCommandLine.Platforms.Desktop);
        // Help, version or errors are printed instead of starting.
        if (PlayerCommandLine.OutputFor(result, PlayerCommandLine.Platforms.Desktop) is { } output)
        {
            Console.WriteLine(output);
            return result.Errors.Count > 0 ? 1 : 0;
        }

        var options = result.Options;
        if (options.LogFile is { } logFile)
            RedirectConsole(logFile);
        if (options.DumpAssetsDir is { } dumpDir)
        {
            Console.WriteLine($"[Assets] Wrote {AssetSource.Dump(dumpDir)} asset(s) to '{dumpDir}'");
            return 0;
        }

        var store = OpenSettingsStore();
        if (options.ResetSettings)
            store.Reset();
        options = options.FallBackTo(store.Load() ?? new PlayerOptions());
        return 0;
    }

    /// <summary>Sends the console output to a file, relative to the app data directory.</summary>
    private static void RedirectConsole(string logFile)
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), logFile);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        Console.SetOut(new StreamWriter(path) { AutoFlush = true });
    }

    /// <summary>
    /// The launcher choices are stored per group and demo: the config's byline and title, or the
    /// demo's name where the config has none.
    /// </summary>
    private static LauncherSettingsStore OpenSettingsStore()
    {
        ReleaseInfo? metadata = null;
        try
        {
            metadata = AssetPreloadOrchestrator.LoadConfigAsync(AssetSource.Open()).GetAwaiter().GetResult()?.Metadata;
        }
        catch (IOException)
        {
            // Without assets there is no config; the demo reports the missing assets itself.
        }
        string NameOr(string? name) => string.IsNullOrWhiteSpace(name) ? PlayerBuildInfo.DemoName : name;
        return LauncherSettingsStore.For(NameOr(metadata?.Byline), NameOr(metadata?.Title));
    }
}
