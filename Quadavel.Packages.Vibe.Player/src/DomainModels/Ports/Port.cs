using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>
/// The base port: Name, direction, identity, parent owner.
/// </summary>
[DebuggerDisplay($"{{{nameof(DisplayText)},nq}}")]
public abstract partial class Port
{
    private Operator _owner;

    /// <summary>
    /// A port has to be created with it's owner set!
    /// This is checked in the <see cref="Owner" />!
    /// </summary>
    public Operator Owner
    {
        // Reading before an owner is set throws instead of returning null.
        get => _owner ?? throw new InvalidOperationException("Port does not have an owner.");
        internal set
        {
            // Assigning the current owner again does nothing. Only the first non-null assignment
            // is stored; any other value, including null, throws.
            if (_owner == value) return;

            if (_owner == null)
            {
                _owner = value;
                return;
            }

            throw new InvalidOperationException(
                "Port already has an owner and must not be reassigned.");
        }
    }

    public string Name { get; private set; }
    public Guid Id { get; }

    private string _displayText;

    private int _displayOrder;

    public int DisplayOrder
    {
        get => _displayOrder;
        set
        {
            if (_displayOrder == value) return;
            _displayOrder = value;
            DisplayOrderChanged?.Invoke(this);
        }
    }

    private Action<Port> DisplayOrderChanged;

    public PortDirection Direction { get;internal set; }

    internal bool IsHidden { private get; set; }

    protected readonly List<Link> Links = [];

    protected Port(string name, Guid? id = null)
    {
        Name = name;
        // A passed id is kept as is; without one each port gets a new Guid.
        Id = id ?? Guid.NewGuid();
    }

    protected Port(Operator owner, string name, Guid? id = null) : this(name, id)
    {
        Owner = owner;
    }

    /// <summary>
    /// Called when a link is added to this port.
    /// </summary>
    /// <param name="link"></param>
    protected abstract void OnLinkAdded(Link link);

    /// <summary>
    /// Determines whether this port can be linked to another port.
    /// </summary>
    /// <param name="other">The candidate port.</param>
    public virtual bool CanLinkTo(Port other)
    {
        // Base rule: only opposite directions can link. Subclasses add type checks on top.
        return Direction != other.Direction;
    }

    /// <summary>
    /// Called when data is pushed to this port from an output port.
    /// </summary>
    /// <param name="outPort">The specified output port.</param>
    protected abstract void AcceptIncomingDataFrom(in Port outPort);

    /// <summary>
    /// Removes a given link from this port.
    /// </summary>
    internal void RemoveLink(Link link)
    {
        Links.Remove(link);
        OnLinkRemoved(link);
    }

    /// <summary>
    /// Called when a link has been removed from this port.
    /// </summary>
    /// <param name="link">The removed link.</param>
    protected virtual void OnLinkRemoved(Link link) { }

    /// <summary>
    /// Adds a given link to this port.
    /// </summary>
    private void AddLink(Link link)
    {
        Links.Add(link);
        OnLinkAdded(link);
    }

    /// <summary>
    /// Built once and cached, so it keeps the Direction and owner name from the first read.
    /// </summary>
    internal virtual string DisplayText =>
    _displayText ??= $"[{Direction}] {Owner.TechnicalName}::{Name}: {GetFriendlyTypeName(GetType())}";

    private static string GetFriendlyTypeName(Type type)
    {
        if (!type.IsGenericType)
            return type.Name;

        // Cuts the generic arity suffix, e.g. ValuePort`1 with float gives ValuePort<Single>.
        var name = type.Name[..type.Name.IndexOf('`')];
        var args = type.GetGenericArguments();

        return name + "<" + string.Join(", ",
            args.Select(GetFriendlyTypeName)) + ">";
    }
}
