using System.Collections.Generic;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>
/// A node in the engine's dataflow graph: it owns typed input and output ports and an optional
/// <see cref="Execute"/> action that reads its inputs and writes its outputs.
/// </summary>
/// <remarks>
/// A port name must be unique within the operator's input port list or output port list.
/// </remarks>
public abstract class Operator : IPatchEntity, IPatchOwned
{
    private readonly List<Port> _inPorts  = new();
    private readonly List<Port> _outPorts = new();

    public IReadOnlyList<Port> InPorts  => _inPorts;
    public IReadOnlyList<Port> OutPorts => _outPorts;
    public IEnumerable<Port> AllPorts => _inPorts.Concat(_outPorts);
    public string TechnicalName { get; internal set; }
    public string Type { get; protected set; }

    private Patch _owner;
    private string _label;
    private string[] _commentLines = System.Array.Empty<string>();
    private string _comment;
    private int _colorIndex = -1;
    private string _llmContext;

    public Patch Owner
    {
        get => _owner;
        set
        {
            // Assigning the same owner again does nothing, so the attach and detach hooks fire
            // only on a real change of owner.
            if (_owner == value) return;
            var previous = _owner;
            // The field is updated before either hook runs, so both hooks see the new owner. When
            // moving between patches, detach always runs before attach.
            _owner = value;
            if (previous != null) OnDetachedFromPatch(previous);
            if (value != null) OnAttachedToPatch(value);
        }
    }

    protected Operator()
    {
        var runtimeType = GetType();
        // FullName can be null for some runtime types, so Name is the fallback.
        TechnicalName = runtimeType.FullName ?? runtimeType.Name;
        Type          = OperatorNaming.GetDefaultDisplayName(runtimeType);
        _label = Type;
    }

    public void AddInPort(Port port)
    {
        port.Direction = PortDirection.In;
        AddPortTo(_inPorts, port);
    }

    public void AddOutPort(Port port)
    {
        port.Direction = PortDirection.Out;
        AddPortTo(_outPorts, port);
    }

    /// <summary>
    /// Removes the port from the input or output list. Returns false if it isn't present or the removal was cancelled.
    /// </summary>
    public bool RemovePort(Port port)
    {
        // The output list is tried only if the input attempt returned false, meaning the port was
        // absent there or the removal was cancelled.
        return TryRemovePortFrom(_inPorts, port) || TryRemovePortFrom(_outPorts, port);
    }

    private void AddPortTo(List<Port> ports, Port port)
    {

        // Only the target list is checked, so an input and an output may share a name. A duplicate
        // throws before the port's owner or order is touched.
        if (ports.Any(p => p.Name == port.Name))
        {
            throw new System.InvalidOperationException(
                $"Port '{port.Name}' already exists in the {port.Direction} port list of operator '{GetType().Name}'.");
        }

        port.Owner        = this;
        // DisplayOrder is the list length at insertion. Removal never renumbers, so orders can
        // have gaps: remove port 1 of 0,1,2, add one, and it gets 2 again.
        port.DisplayOrder = ports.Count;
        ports.Add(port);
        PortAdded?.Invoke(port);
    }

    private bool TryRemovePortFrom(List<Port> ports, Port port)
    {
        var removed = false;
        if (ports.Contains(port))
        {
            var cancel = false;
            // A handler can set cancel to veto. A vetoed port stays in the list and PortRemoved
            // does not fire.
            PortRemoving?.Invoke(in port, ref cancel);
            if (!cancel)
            {
                removed = ports.Remove(port);
                PortRemoved?.Invoke(port);
            }
        }
        return removed;
    }

    /// <summary>
    /// Called after this operator becomes owned by <paramref name="patch"/>.
    /// </summary>
    protected virtual void OnAttachedToPatch(Patch patch) { }

    /// <summary>
    /// Called after this operator stops being owned by <paramref name="patch"/>.
    /// </summary>
    protected virtual void OnDetachedFromPatch(Patch patch) { }

    public string Label
    {
        get => _label;
        set => _label = value;
    }

    /// <summary>
    /// Optional author-assigned palette color index for this node. Negative means unassigned.
    /// </summary>
    public int ColorIndex { set => _colorIndex = value; }

    /// <summary>
    /// Optional author-written description of this operator instance. It is stored as multiline text,
    /// with lines split on write.
    /// </summary>
    public string Comment
    {
        set => UpdateCommentLines(_comment = value);
    }

    /// <summary>
    /// Optional operator-authored guidance for an end-user playing this demo.
    /// </summary>
    public string LlmContext
    {
        set => _llmContext = value;
    }

    private void UpdateCommentLines(string value)
    {
        // Null, empty or whitespace-only text gives no lines. Otherwise lines are split on '\n'
        // only, e.g. "a\nb" -> ["a", "b"].
        if (string.IsNullOrWhiteSpace(value)) _commentLines = [];
        else _commentLines = value.Split('\n');
    }

    /// <summary>
    /// The operator's execution function. Null means this operator has no execution function (a pure source).
    /// </summary>
    public System.Action Execute { get; set; }

    // PortRemoving fires before removal with a cancel flag; PortRemoved fires after.
    private System.Action<Port> PortAdded;
    private ValueRemovingDelegate<Port> PortRemoving;
    private System.Action<Port> PortRemoved;
}
