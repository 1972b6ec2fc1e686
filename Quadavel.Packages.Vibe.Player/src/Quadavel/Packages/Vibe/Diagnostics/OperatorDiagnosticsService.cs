/*
 * Collects diagnostics for one capture: a tree of timed operator executions plus per-label
 * key/value buckets. Callers bracket each execution with PushOperator and PopOperator, so the
 * stack mirrors the current nesting. Set files values under the innermost non-section operator on
 * that stack. Named sections group operators without getting a timing entry, and a repeated
 * section label reuses its node. EndCapture returns copies of the buckets and then clears every
 * structure, including the tree, so GetExecutionTree must be read before it.
 */
using System.Diagnostics;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Diagnostics;

internal sealed class OperatorDiagnosticsService : IDiagnosticsService, IOperatorContextDiagnostics
{
    /// <summary>
    /// Open executions, innermost on top; sections are pushed here too but are skipped when
    /// resolving Set's owner.
    /// </summary>
    private readonly Stack<MutableExecutionNode> _operatorStack = new();
    /// <summary>
    /// Values keyed by operator label, so operators with the same label share one bucket and later
    /// writes overwrite earlier ones.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, object>> _byOperator = new();
    /// <summary>
    /// Flat list in push order; each operator's EntryIndex points at its slot here.
    /// </summary>
    private readonly List<OperatorExecutionTiming> _executionTimings = new();
    private readonly List<MutableExecutionNode> _executionRoots = new();
    public void BeginCapture()
    {
        _operatorStack.Clear();
        _byOperator.Clear();
        _executionTimings.Clear();
        _executionRoots.Clear();
    }

    public void Set(string key, object value)
    {
        // Stack enumeration starts at the top, so this picks the innermost operator; with nothing
        // open, or only sections open, values land under "__untracked__".
        string label = _operatorStack.FirstOrDefault(static n => !n.IsSection)?.Label ?? "__untracked__";
        Dictionary<string, object> bucket = BucketFor(label);
        bucket[key] = value;
    }

    public IReadOnlyDictionary<string, IReadOnlyDictionary<string, object>> EndCapture()
    {
        // Each bucket is copied into a new dictionary, which is needed because the clears below
        // would otherwise empty what the caller receives.
        Dictionary<string, IReadOnlyDictionary<string, object>> result =
            _byOperator.ToDictionary(
                kvp => kvp.Key,
                kvp => (IReadOnlyDictionary<string, object>)new Dictionary<string, object>(kvp.Value));

        _operatorStack.Clear();
        _byOperator.Clear();
        _executionTimings.Clear();
        _executionRoots.Clear();

        return result;
    }

    public void PushOperator(OperatorExecutionDescriptor descriptor)
    {
        // The parent is captured before anything is pushed, so a new node attaches under whatever
        // is open now, or becomes a root.
        MutableExecutionNode? parent = _operatorStack.TryPeek(out MutableExecutionNode existing) ? existing : null;

        if (descriptor.IsSection)
        {
            _operatorStack.Push(SectionNodeFor(parent, descriptor.Label));
            return;
        }

        // A placeholder with zero time is added; PopOperator overwrites this slot once the elapsed
        // time is known.
        _executionTimings.Add(new OperatorExecutionTiming(descriptor.Label, 0.0));

        var node = new MutableExecutionNode
        {
            Path = BuildPath(parent),
            Label = descriptor.Label,
            OperatorType = descriptor.OperatorType,
            EnteredPatchName = descriptor.EnteredPatchName,
            IsPatchBoundary = descriptor.IsPatchBoundary,
            EntryIndex = _executionTimings.Count - 1
        };

        if (parent is null)
            _executionRoots.Add(node);
        else
            parent.Children.Add(node);

        _operatorStack.Push(node);
    }

    public void PopOperator(Exception? executionException, long elapsedTicks)
    {
        // A pop with nothing open is ignored instead of throwing.
        if (!_operatorStack.TryPop(out MutableExecutionNode node))
            return;

        // Ticks become milliseconds using the Stopwatch frequency, e.g. 25,000 ticks at 10,000,000
        // per second gives 2.5 ms. The += means a reused section adds up the time of each entry.
        node.TotalMs += elapsedTicks * 1000.0 / Stopwatch.Frequency;

        // Sections have EntryIndex -1, so only real operators update the flat timing list.
        if (node.EntryIndex >= 0)
            _executionTimings[node.EntryIndex] = new OperatorExecutionTiming(node.Label, node.TotalMs);

        if (executionException is null)
            return;

        node.HasException = true;

        Dictionary<string, object> bucket = BucketFor(node.Label);
        // The exception text goes into the popped node's own bucket, replacing any earlier
        // exception stored under that label.
        bucket["$exception"] = executionException.ToString();
    }

    public IReadOnlyList<OperatorExecutionTreeNode> GetExecutionTree()
        => _executionRoots.Select(ToImmutableTree).ToArray();

    private MutableExecutionNode SectionNodeFor(MutableExecutionNode? parent, string label)
    {
        // A section already present under the same parent with the same label is returned, so
        // repeated entries merge into one node.
        MutableExecutionNode? existing = (parent?.Children ?? _executionRoots)
            .FirstOrDefault(c => c.IsSection && c.Label == label);
        if (existing is not null)
            return existing;

        var section = new MutableExecutionNode
        {
            Path = BuildPath(parent),
            Label = label,
            OperatorType = "Section",
            IsSection = true,
            EntryIndex = -1
        };

        (parent?.Children ?? _executionRoots).Add(section);
        return section;
    }

    /// <summary>
    /// The path must be built before the new node is added. Roots count from zero and children from
    /// one, so the first root is "#0" and its first child is "#0.1".
    /// </summary>
    private string BuildPath(MutableExecutionNode? parent)
    {
        if (parent is null)
            return "#" + _executionRoots.Count;
        return parent.Path + "." + (parent.Children.Count + 1);
    }

    private Dictionary<string, object> BucketFor(string label)
    {
        if (!_byOperator.TryGetValue(label, out Dictionary<string, object>? bucket))
            _byOperator[label] = bucket = new Dictionary<string, object>();
        return bucket;
    }

    private OperatorExecutionTreeNode ToImmutableTree(MutableExecutionNode node)
        => new(
            node.Path,
            node.Label,
            node.OperatorType,
            node.EnteredPatchName,
            node.IsPatchBoundary,
            node.TotalMs,
            node.HasException,
            node.Children.Select(ToImmutableTree).ToArray(),
            node.IsSection);

    private sealed class MutableExecutionNode
    {
        public required string Path { get; init; }
        public required string Label { get; init; }
        public string? OperatorType { get; init; }
        public string? EnteredPatchName { get; init; }
        public bool IsPatchBoundary { get; init; }
        public bool IsSection { get; init; }
        public int EntryIndex { get; init; }
        public double TotalMs { get; set; }
        public bool HasException { get; set; }
        public List<MutableExecutionNode> Children { get; } = new();
    }
}
