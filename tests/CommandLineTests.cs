/*
 * Runs the player's entry point in-process with help, version and an unknown option, and checks
 * the exit code and the printed text.
 */
using Quadavel.Packages.Vibe.Player;
using Xunit;

// Main and several tests redirect the console, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quadavel.Packages.Vibe.Player.Tests;

public class CommandLineTests
{
    /// <summary>Runs the player's Main and returns its exit code and console output.</summary>
    internal static (int Code, string Output) RunMain(params string[] args)
    {
        // The previous writer is put back in the finally block even if Main throws, so later tests
        // and the runner keep their console.
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { return (Program.Main(args), output.ToString()); }
        finally { Console.SetOut(previous); }
    }

    [Fact]
    public void Help_lists_every_desktop_option()
    {
        var (code, output) = RunMain("--help");
        Assert.Equal(0, code);
        foreach (var option in new[] { "--help", "--version", "--profile", "--stats", "--windowed", "--fullscreen", "--resolution WxH",
                     "--vsync on|off", "--msaa N", "--log FILE", "--assets-dump DIR", "--monitor N", "--skip-launcher", "--reset-settings" })
            Assert.Contains(option, output);
    }

    [Fact]
    public void Version_prints_the_version_lines()
    {
        var (code, output) = RunMain("--version");
        Assert.Equal(0, code);
        // The first version line is the demo name followed by commit and configuration in
        // parentheses, and no help text may follow it.
        Assert.StartsWith($"{PlayerBuildInfo.DemoName} ({PlayerBuildInfo.Commit}, {PlayerBuildInfo.Configuration}|", output);
        Assert.Contains($"Built with .NET SDK {PlayerBuildInfo.ToolVersions}", output);
        Assert.DoesNotContain("Options:", output);
    }

    [Fact]
    public void Unknown_option_is_reported_with_the_help()
    {
        var (code, output) = RunMain("--bogus");
        // An unknown option gives a nonzero exit code, with the error line first and the full
        // option list after it.
        Assert.NotEqual(0, code);
        Assert.StartsWith("Unknown option '--bogus'.", output);
        Assert.Contains("Options:", output);
    }
}
