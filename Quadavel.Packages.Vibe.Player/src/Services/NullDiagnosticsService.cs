using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// A no-op sink used when no diagnostics service has been registered (e.g. in tests, or outside the player).
/// Every value, section and execution descriptor pushed through the <see cref="OperatorDiagnostics"/>
/// static API is silently discarded.
/// </summary>
internal sealed class NullDiagnosticsService : IDiagnosticsService
{
    /// <summary>
    /// This is the shared instance that OperatorDiagnostics starts with before any Install call.
    /// </summary>
    public static readonly NullDiagnosticsService Instance = new();

    public NullDiagnosticsService() { }

    public void BeginCapture() { }
    public void Set(string key, object value) { }
    /// <summary>
    /// A fresh empty dictionary is returned on every call, never null, so callers can enumerate the
    /// result without a check.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> EndCapture() =>
        new Dictionary<string, IReadOnlyDictionary<string, object>>();
}
