using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Operator-level instrumentation: post named values and nested timing sections from anywhere in the
/// call stack during a debug-session frame capture, with no associated UI dependency.
/// </summary>
/// <remarks>
/// Public, allocation-free entry points are safe to call from any operator or player hot path; when no capture is
/// active the call short-circuits without touching the registered <see cref="IDiagnosticsService"/>.
/// </remarks>
public static class OperatorDiagnostics
{
    /// <summary>
    /// Defaults to the null sink, so calls made before Install do nothing instead of failing.
    /// </summary>
    private static IDiagnosticsService Service { get; set; } = NullDiagnosticsService.Instance;

    /// <summary>
    /// Whether a capture is currently in progress.
    /// </summary>
    public static bool IsCapturing { get; private set; }

    /// <summary>
    /// The <see cref="IOperatorContextDiagnostics"/> of the registered diagnostics service, or <b>null</b> when no
    /// capture is active or the service is not capture aware.
    /// </summary>
    private static IOperatorContextDiagnostics CapturingContext =>
        IsCapturing ? Service as IOperatorContextDiagnostics : null;

    /// <summary>
    /// Post a named diagnostic value for the current snapshot. The active capture only - no-op otherwise.
    /// </summary>
    public static void Set(string key, object value)
    {
        if (IsCapturing)
        {
            Service.Set(key, value);
        }
    }

    /// <summary>
    /// Open a named timing section that ends when the returned struct is disposed.
    /// </summary>
    public static TimingSection Section(string name)
    {
        // With no capture, or a sink that is not context aware, a default handle is returned; its
        // zero timestamp makes Dispose pop nothing.
        var context = CapturingContext;
        if (context is null)
        {
            return default;
        }

        // The timestamp is taken after the push, so the push's own cost is not counted in the
        // section.
        context.PushOperator(OperatorExecutionDescriptorFactory.ForSection(name));
        return new(Stopwatch.GetTimestamp());
    }

    /// <summary>
    /// Install the player's diagnostics service as the destination for every post from <see cref="OperatorDiagnostics"/>.
    /// The bundled <see cref="NullDiagnosticsService"/> discards every call when no service is installed.
    /// </summary>
    public static void Install(IDiagnosticsService service) => Service = service;

    /// <summary>
    /// Mark a capture as active until <see cref="EndCapture"/> is called.
    /// </summary>
    public static void BeginCapture()
    {
        IsCapturing = true;
        Service.BeginCapture();
    }

    /// <summary>
    /// End capture mode and return the captured snapshot.
    /// </summary>
    public static IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> EndCapture()
    {
        // The flag is cleared before the snapshot is taken, so Set calls from here on no longer
        // reach the service.
        IsCapturing = false;
        return Service.EndCapture();
    }

    /// <summary>
    /// Sink-facing entry from the player's per-clip execution wrappers; forwarded to the service via
    /// <see cref="IOperatorContextDiagnostics"/>.
    /// </summary>
    internal static void PushOperator(Operator op) =>
        CapturingContext?.PushOperator(OperatorExecutionDescriptorFactory.From(op));

    /// <summary>
    /// Sink-facing entry from the player's per-clip execution wrappers; forwarded to the service via
    /// <see cref="IOperatorContextDiagnostics"/>.
    /// </summary>
    internal static void PopOperator(long startTimestamp, Exception executionException = null) =>
        CapturingContext?.PopOperator(
            executionException,
            Stopwatch.GetTimestamp() - startTimestamp
        );

    /// <summary>
    /// Captured execution tree from the registered service, or empty for non-capture-aware sinks.
    /// </summary>
    internal static IReadOnlyList<OperatorExecutionTreeNode> GetExecutionTree()
        => (Service as IOperatorContextDiagnostics)?.GetExecutionTree() ?? [];
}

/// <summary>
/// Disposable timing handle for a named diagnostics section. Dispose closes the section and records its duration.
/// </summary>
public readonly struct TimingSection : IDisposable
{
    /// <summary>
    /// Zero marks the default handle that Section returns when it is not capturing.
    /// </summary>
    private readonly long _startTimestamp;

    internal TimingSection(long startTimestamp)
    {
        _startTimestamp = startTimestamp;
    }

    /// <summary>
    /// Closes the section and records its duration. No-op for a default handle, or when no capture is active any more.
    /// </summary>
    public void Dispose()
    {
        if (_startTimestamp != 0)
        {
            OperatorDiagnostics.PopOperator(_startTimestamp);
        }
    }
}
