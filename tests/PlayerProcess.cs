using System.Diagnostics;

namespace Quadavel.Packages.Vibe.Player.Tests;

/// <summary>
/// Starts the player's apphost, which the build copies beside the tests with its assets, the way
/// the README starts it: assets are looked up beside the executable.
/// </summary>
internal static class PlayerProcess
{
    public static string Executable => Path.Combine(AppContext.BaseDirectory, "Quadavel.Packages.Vibe.Player");

    /// <summary>
    /// Runs the player to its end and returns its exit code and output. <paramref name="keys"/> are
    /// typed into its window (by xdotool) a second after the window is there.
    /// </summary>
    public static (int Code, string Output) Run(string[] args, IDictionary<string, string>? environment = null, string? executable = null, int timeoutSeconds = 60, string[]? keys = null)
    {
        var info = new ProcessStartInfo(executable ?? Executable) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in args) info.ArgumentList.Add(arg);
        foreach (var (name, value) in environment ?? new Dictionary<string, string>()) info.Environment[name] = value;
        using var process = Process.Start(info)!;
        using var typist = keys is null ? null
            : Process.Start("xdotool", ["search", "--all", "--sync", "--onlyvisible", "--pid", $"{process.Id}", "--name", "", "sleep", "1", "key", "--window", "%1", .. keys]);
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        var exited = process.WaitForExit(timeoutSeconds * 1000);
        typist?.Kill();
        if (!exited)
        {
            process.Kill(true);
            throw new TimeoutException($"The player did not exit within {timeoutSeconds} s: {output.Result}{error.Result}");
        }
        return (process.ExitCode, output.Result + error.Result);
    }
}
