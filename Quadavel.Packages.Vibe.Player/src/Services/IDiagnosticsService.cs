namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Collects the values operators post during one capture.</summary>
public interface IDiagnosticsService
{
    void BeginCapture();
    void Set(string key, object value);
    IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> EndCapture();
}
