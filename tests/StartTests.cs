/*
 * Starts copies of the built player as child processes, each with its own patch and data folder,
 * and checks exit codes, console output, timing and the log file. Each copy carries every built
 * file except the assets folder, which is replaced by a single generated patch.json, so the player
 * reads its assets from a folder. XDG_DATA_HOME points the player's app data into the test
 * directory, and ALSOFT_DRIVERS=null gives OpenAL Soft a null backend so no sound device is
 * needed. The last test checks letterbox fitting directly, without a process.
 */
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Services;
using Xunit;

namespace Quadavel.Packages.Vibe.Player.Tests;

public class StartTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("vibe-start-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>A copy of the player beside a data folder of the test's own.</summary>
    private string CopyPlayerWith(string patchJson)
    {
        foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
        {
            var relative = Path.GetRelativePath(AppContext.BaseDirectory, file);
            if (relative.StartsWith("assets" + Path.DirectorySeparatorChar)) continue;
            var target = Path.Combine(_dir, "player", relative);
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        var patch = Path.Combine(_dir, "player", "assets", "patch.json");
        Directory.CreateDirectory(Path.GetDirectoryName(patch)!);
        File.WriteAllText(patch, patchJson);
        var executable = Path.Combine(_dir, "player", "Quadavel.Packages.Vibe.Player");
        // The copied executable gets the same Unix permission bits as the built player;
        // File.SetUnixFileMode throws on Windows, so these tests need a Unix-like system.
        File.SetUnixFileMode(executable, File.GetUnixFileMode(PlayerProcess.Executable));
        return executable;
    }

    /// <summary>Plays for <paramref name="seconds"/>, then ends the demo <paramref name="endAfter"/> seconds later.</summary>
    private static string ShortPatch(int seconds, int endAfter = 0) => $$"""
        { "Name": "Main",
          "Operators": [
            { "Id": "loop", "Type": "MainLoopOperator" },
            { "Id": "tl", "Type": "TimelineOperator", "State": { "RepeatMode": "Off", "Duration": {{seconds}} } },
            { "Id": "end", "Type": "EndDemoOperator", "Values": { "Duration": {{endAfter}} } } ],
          "Links": [
            { "SourceId": "loop", "SourcePort": "Trigger", "TargetId": "tl", "TargetPort": "Render" },
            { "SourceId": "tl", "SourcePort": "Ended", "TargetId": "end", "TargetPort": "Render" } ],
          "Systems": [ "OperatorProcessingSystem" ] }
        """;

    /// <summary>Starts the copy in a small window with <paramref name="options"/> and the test's own data folder.</summary>
    private (int Code, string Output) Play(string executable, string[] options, string[]? keys = null) =>
        PlayerProcess.Run(["--skip-launcher", "--windowed", "--resolution", "320x240", .. options],
            new Dictionary<string, string> { ["XDG_DATA_HOME"] = Path.Combine(_dir, "data"), ["ALSOFT_DRIVERS"] = "null" },
            executable, keys: keys);

    [Fact]
    public void The_player_plays_a_short_patch_and_exits_when_it_ends()
    {
        // The timeline runs for 1 second and the end operator then waits 2 more, so the process
        // should live at least 1 + 2 = 3 seconds.
        var started = System.Diagnostics.Stopwatch.StartNew();
        var (code, output) = Play(CopyPlayerWith(ShortPatch(1, endAfter: 2)), []);

        // The output is passed as the assertion message, so a failure shows what the player
        // printed.
        Assert.True(code == 0, output);
        Assert.Contains("[Assets] Reading from folder", output);
        Assert.True(started.Elapsed >= TimeSpan.FromSeconds(3), $"{started.Elapsed}");
    }

    [Fact]
    public void Profile_prints_the_load_stages()
    {
        var (code, output) = Play(CopyPlayerWith(ShortPatch(1)), ["--profile"]);

        Assert.True(code == 0, output);
        Assert.Contains("[Profile] load: asset manifest", output);
        Assert.Contains("[Profile] load: patch setup", output);
        Assert.Contains("[Profile] load: ready", output);
    }

    [Fact]
    public void Log_sends_the_console_output_to_the_file_under_the_app_data_folder()
    {
        var (code, output) = Play(CopyPlayerWith(ShortPatch(1)), ["--log", "vibe/player.log"]);

        Assert.True(code == 0, output);
        // With --log the console shows none of the asset lines; they land in player.log under the
        // redirected XDG_DATA_HOME.
        Assert.DoesNotContain("[Assets]", output);
        Assert.Contains("[Assets] Reading from folder", File.ReadAllText(Path.Combine(_dir, "data", "vibe", "player.log")));
    }

    [Fact]
    public void T_with_stats_prints_the_timing_report_of_60_frames()
    {
        // The 4-second patch keeps the player running while the t key is sent, long enough for 60
        // frames to be timed.
        var (code, output) = Play(CopyPlayerWith(ShortPatch(4)), ["--stats"], ["t"]);

        Assert.True(code == 0, output);
        Assert.Contains("[Timing] 60 frames: patch", output);
    }

    [Fact]
    public void A_failed_load_is_reported_and_Escape_then_exits_cleanly()
    {
        var executable = CopyPlayerWith(ShortPatch(1));
        // Listing an absent file makes the asset folder fail to open; the player must report it on
        // the console and still exit with 0 when Escape is pressed.
        File.WriteAllText(Path.Combine(_dir, "player", "assets", "assets.list"), "assets/patch.json\nassets/missing.png\n");

        var (code, output) = Play(executable, [], ["Escape"]);

        Assert.True(code == 0, output);
        Assert.Contains("[Demo] Loading error: The assets in folder", output);
        Assert.Contains("missing: assets/missing.png", output);
    }

    [Fact]
    public async Task The_content_keeps_the_configs_aspect_ratio_with_bars_as_the_canvas_is_resized()
    {
        // The config is read from the built assets beside the test binaries, not from a copy.
        var config = await AssetPreloadOrchestrator.LoadConfigAsync(new FileSystemDataProvider(AppContext.BaseDirectory));
        var ratio = config!.Settings.AspectRatioValue;

        // At 800 by 600 the content keeps full width and a height of 450, so the ratio is 16:9 and
        // the 150 spare rows split into bars of 75. At 1280 by 540 the height is the limit, giving
        // a width of 540 × 16 / 9 = 960 and side bars of (1280 − 960) / 2 = 160.
        Assert.Equal((0, 75, 800, 450), ViewportFit.Letterbox(800, 600, ratio));
        Assert.Equal((160, 0, 960, 540), ViewportFit.Letterbox(1280, 540, ratio));
    }
}
