using System.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>
/// Applies authored port constraints to newly added value ports.
/// </summary>
public static class PortConstraintAutomation
{
	/// <summary>
	/// Called by the generic AddInValue and AddOutValue after the port joins op.
	/// </summary>
	public static void TryApplyConstraint(Operator op, Port port) 
	{
	}
}
