/*
 * Logging contract with three severities; an error may carry an exception.
 */
namespace Quadavel.Packages.Vibe.Player.Services;

public interface ILogService
{
    void LogInformation(string message);
    void LogWarn(string message);
    void LogError(string message, Exception? ex = null);
}
