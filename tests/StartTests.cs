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
        File.SetUnixFileMode(executable, File.GetUnixFileMode(PlayerProcess.Executable));
        return executable;
    }

    [Fact]
    public void The_player_plays_a_short_patch_and_exits_when_it_ends()
    {
        var executable = CopyPlayerWith("""
            { "Name": "Main",
              "Operators": [
                { "Id": "loop", "Type": "MainLoopOperator" },
                { "Id": "tl", "Type": "TimelineOperator", "State": { "RepeatMode": "Off", "Duration": 1 } },
                { "Id": "end", "Type": "EndDemoOperator" } ],
              "Links": [
                { "SourceId": "loop", "SourcePort": "Trigger", "TargetId": "tl", "TargetPort": "Render" },
                { "SourceId": "tl", "SourcePort": "Ended", "TargetId": "end", "TargetPort": "Render" } ],
              "Systems": [ "OperatorProcessingSystem" ] }
            """);

        var (code, output) = PlayerProcess.Run(["--skip-launcher", "--windowed", "--resolution", "320x240", "--profile"],
            new Dictionary<string, string> { ["XDG_DATA_HOME"] = Path.Combine(_dir, "data"), ["ALSOFT_DRIVERS"] = "null" },
            executable);

        Assert.True(code == 0, output);
        Assert.Contains("[Profile] load: ready", output);
    }
}
