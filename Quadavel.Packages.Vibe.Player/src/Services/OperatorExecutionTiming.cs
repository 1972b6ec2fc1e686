namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Carries the per-operator `Process` wallclock measured by the
/// runtime executor and consumed by the built-in executor so
/// that the modeler can show what each step of a patch cost.
/// </summary>
internal readonly record struct OperatorExecutionTiming(
    string Label,
    double TotalMs
);

/// <summary>
/// It names a step without any timing. IsSection defaults to false, so steps not marked are plain
/// operators.
/// </summary>
internal readonly record struct OperatorExecutionDescriptor(
    string Label,
    string OperatorType,
    string? EnteredPatchName,
    bool IsPatchBoundary,
    bool IsSection = false
);

/// <summary>
/// It joins the descriptor fields with time and failure and nests Children, one subtree per step.
/// IsSection again defaults to false.
/// </summary>
internal sealed record OperatorExecutionTreeNode(
    string Path,
    string Label,
    string OperatorType,
    string? EnteredPatchName,
    bool IsPatchBoundary,
    double TotalMs,
    bool HasException,
    IReadOnlyList<OperatorExecutionTreeNode> Children,
    bool IsSection = false
);
