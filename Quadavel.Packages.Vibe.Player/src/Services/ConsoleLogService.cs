namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// A logger that writes to the console, for the diagnostics
/// runner that has no window.
/// </summary>
internal class ConsoleLogService : ILogService
{
    public void LogInformation(string message)
    {
        Console.WriteLine("[INF] " + message);
    }

    public void LogWarn(string message)
    {
        Console.WriteLine("[WRN] " + message);
    }

    /// <summary>
    /// Passing the exception writes it whole after the message, stack trace included.
    /// </summary>
    public void LogError(string message, Exception? ex = null)
    {
        Console.WriteLine("[ERR] " + message);
        if (ex != null)
        {
            Console.WriteLine(ex);
        }
    }
}
