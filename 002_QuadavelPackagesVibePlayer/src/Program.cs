using Quadavel.Packages.Vibe.Player.CommandLine;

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
        return 0;
    }
}
