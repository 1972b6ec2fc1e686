namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// The session's environment, read once at the Program
/// assembly boundary and threaded from there: the
/// service layer itself reads no `Environment.GetEnvironmentVariable`.
/// </summary>
public interface IConfigurationService
{
    /// <summary>
    /// Whether profiling is enabled
    /// (`Environment.GetEnvironmentVariable("VIBE_PROFILE") == "1"`).
    /// </summary>
    bool IsProfilingEnabled { get; set; }
}

/// <summary>
/// This is a plain holder. IsProfilingEnabled is false until the Program sets it.
/// </summary>
public sealed class ConfigurationService : IConfigurationService
{
    public bool IsProfilingEnabled { get; set; }
}
