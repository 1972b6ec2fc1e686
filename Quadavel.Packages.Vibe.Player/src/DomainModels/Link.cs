using System;
using System.Diagnostics;

using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>
/// An <see cref="Port"/>-to-<see cref="Port"/> connection in patch-local terms.
/// </summary>
/// <remarks>
/// Inbound and outbound roles are decided by <see cref="Port.Direction"/> at construction time, so all consumers can
/// treat the constructor's argument roles as unambiguous - <see cref="OutPort"/> must be
/// <see cref="PortDirection.Out"/>, <see cref="InPort"/> must be <see cref="PortDirection.In"/>.
/// </remarks>
[DebuggerDisplay($"{{{nameof(DisplayText)},nq}}")]
public sealed class Link
{
    /// <summary>
    /// Port the data flowing into this link originates from.
    /// </summary>
    public Port OutPort { get; }

    /// <summary>
    /// Port the data flowing into this link lands on.
    /// </summary>
    public Port InPort { get; }

    /// <summary>
    /// Populates from <see cref="Port.DisplayText"/>.
    /// </summary>
    internal string DisplayText => OutPort.DisplayText + " -> " + InPort.DisplayText;

    /// <summary>
    /// Create a link between two ports, deriving inbound/outbound roles from their respective
    /// <see cref="Port.Direction"/>. Roles must be flipped (one In, one Out) - link of two siblings is meaningless.
    /// </summary>
    public Link(Port a, Port b)
    {
        // Ports with the same direction are rejected. Whichever argument is Out becomes OutPort,
        // so argument order does not matter.
        if (a.Direction == b.Direction)
        {
            throw new ArgumentException("Ports must have different directions to create a link.");
        }

        (OutPort, InPort) = a.Direction == PortDirection.Out
            ? (a, b)
            : (b, a);
    }

    /// <summary>
    /// Get the other end of this link, or <see langword="null"/> when <paramref name="port"/> is neither of its ends.
    /// </summary>
    public Port? GetPartnerPortFor(in Port port)
    {
        // A port that is not on this link gives null rather than throwing.
        if (port == OutPort)
        {
            return InPort;
        }

        return port == InPort
            ? OutPort
            : null;
    }

    /// <summary>
    /// Hand the latest data of <see cref="OutPort"/> to <see cref="InPort"/>, which accepts it according to its own
    /// payload type.
    /// </summary>
    public void Propagate()
    {
        // Data moves only from the out end to the in end; the out port is never written here.
        InPort.AcceptDataFrom(OutPort);
    }
}
