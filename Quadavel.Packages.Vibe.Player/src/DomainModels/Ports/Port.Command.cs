using System;
using System.Collections.Generic;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public abstract partial class Port
{
    /// <summary>
    /// Read-only view of Links; UnlinkAll copies it before removing entries.
    /// </summary>
    public IReadOnlyList<Link> ReadLinks => Links;

    /// <summary>
    /// Did the value of this port change in this frame?
    /// </summary>
    private protected bool WasChangedThisFrame { get; set; }

    /// <summary>
    /// Resets per-frame state.
    /// </summary>
    internal void ResetFrameState()
    {
        // Only DEBUG builds set this flag, so in release builds it stays false.
        WasChangedThisFrame = false;
    }

    /// <summary>
    /// Creates a link between this port and another.
    /// </summary>
    /// <param name="other">port to link to</param>
    /// <exception cref="InvalidOperationException">when the targeted port CanLinkTo returns false</exception>
    public virtual void LinkTo(Port other)
    {
        var link = new Link(this, other);

        if (!CanLinkTo(other))
            throw new InvalidOperationException(
                $"Cannot link port '{Name}' to port '{other.Name}'.");

        // The same Link instance is stored on both ports, so either end can find and remove it.
        AddLink(link);
        // For an in value port, OnLinkAdded pulls the out port's current value at once.
        other.AddLink(link);
    }

    /// <summary>
    /// Runtime only: Copies value from a given out port.
    /// A value port copies input as value, trigger port fires the trigger, operators add code to their accept methods...
    /// </summary>
    /// <param name="outPort">the port this port is linked with</param>
    public void AcceptDataFrom(in Port outPort)
    {
        if (outPort.Direction != PortDirection.Out) return; // Should be an error, but this method must be cheap in render loop!
        if (Direction != PortDirection.In) return;          // Should be an error, but this method must be cheap in render loop!
        AcceptIncomingDataFrom(in outPort);
    }
}
