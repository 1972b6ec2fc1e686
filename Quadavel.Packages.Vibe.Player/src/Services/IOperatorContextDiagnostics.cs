namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>A diagnostics service that also records the tree of operator executions.</summary>
internal interface IOperatorContextDiagnostics
{
    void PushOperator(OperatorExecutionDescriptor descriptor);
    void PopOperator(Exception? executionException, long elapsedTicks);
    IReadOnlyList<OperatorExecutionTreeNode> GetExecutionTree();
}
