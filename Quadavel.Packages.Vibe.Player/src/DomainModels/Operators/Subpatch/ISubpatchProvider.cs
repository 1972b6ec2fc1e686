using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.DomainModels;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Subpatch;

/// <summary>
/// Contract for an operator that presents a nested patch as a subpatch-like unit, with persistable state.
/// </summary>
public interface ISubpatchProvider : IPersistableState, INestedPatchProvider
{
	/// <summary>The nested patch, or null if none is held.</summary>
	Patch InnerPatch { get; }

	// The nested patches default to the single inner patch, or none when it is null.
	IEnumerable<Patch> INestedPatchProvider.NestedPatches
	{
		get
		{
			// InnerPatch is read once, so the null check and the result use the same value.
			var inner = InnerPatch;
			// A null inner patch yields an empty sequence, so graph walkers visit nothing for it.
			if (inner == null) return [];
			return [inner];
		}
	}
}

/// <summary>
/// An operator holding a nested patch as external data.
/// </summary>
public class SubpatchOperator: Operator, ISubpatchProvider
{
	public SubpatchOperator() : base() { }

	/// <summary>
	/// Serialized form of the nested <see cref="Patch"/>.
	/// </summary>
	public object State { set => throw new NotSupportedException("Linked away"); }

	/// <summary>
	/// The nested <see cref="Patch"/>.
	/// </summary>
	public Patch InnerPatch { get => throw new NotSupportedException("Linked away"); }
}
