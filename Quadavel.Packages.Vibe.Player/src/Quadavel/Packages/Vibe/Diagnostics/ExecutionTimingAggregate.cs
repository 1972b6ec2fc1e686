/*
 * Merges the operator execution trees of many frames into one running tree and reports per-frame
 * averages from it. Each call to Add counts a frame and merges that frame's roots into the stored
 * tree, summing times and call counts into matching nodes. AverageTree and SelfTimes both divide
 * those sums by FrameCount, so their figures are per frame. SelfTimes walks the merged tree,
 * subtracts the children's time from each node, and carries down the name of the patch the node
 * sits in.
 */
using System.Linq;
using Quadavel.Packages.Vibe.Player.Extensions;	
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Diagnostics;

using OperatorName = string;
using OperatorType = string;
using Patch = string;
using Time = double;

sealed class ExecutionTimingAggregate
{
	public int FrameCount { get; private set; }
	/// <summary>
	/// Starts at infinity so that the first positive time replaces it, and stays infinity if every
	/// time seen is zero.
	/// </summary>
	public Time MinNonZeroMs { get; private set; } = double.PositiveInfinity;

	private readonly List<Node> _roots = [];

	public void Add(IReadOnlyList<OperatorExecutionTreeNode> roots)
	{
		FrameCount++;
		Merge(_roots, roots);
	}

	public IReadOnlyList<OperatorExecutionTreeNode> AverageTree() => _roots.Select(Average).ToArray();

	public IReadOnlyList<OperatorSelfTime> SelfTimes()
	{
		var times = new List<OperatorSelfTime>();

		_roots.Apply(root => CollectSelfTimes(root, null, null, times));
		return times.OrderByDescending(t => t.SelfMs).ToArray();
	}

	private void Merge(List<Node> into, IReadOnlyList<OperatorExecutionTreeNode> nodes)
	{
		foreach (var node in nodes)
		{
			// Only siblings are searched, so a node keeps its identity by its path. Two same-named
			// calls at one level in one frame share a node, and its Calls count rises by two.
			var existing = into.FirstOrDefault(n => n.Matches(node));
			if (existing is null) into.Add(existing = new(node));
			Accumulate(existing, node);
			Merge(existing.Children, node.Children);
		}
	}

	private void Accumulate(Node target, OperatorExecutionTreeNode node)
	{
		target.TotalMs += node.TotalMs;

		target.Calls++;
		target.HasException |= node.HasException;

		if (node.TotalMs > 0)
		{
			MinNonZeroMs = Math.Min(MinNonZeroMs, node.TotalMs);
		}
	}

	/// <summary>
	/// The first frame's node supplies every field not overridden here. For example, 120 ms summed
	/// over 60 frames gives 2 ms.
	/// </summary>
	private OperatorExecutionTreeNode Average(Node node) => node.Identity with
	{
		TotalMs = node.TotalMs / FrameCount,
		HasException = node.HasException,
		Children = node.Children.Select(Average).ToArray()
	};

	private void CollectSelfTimes(Node node, string parent, Patch patch, List<OperatorSelfTime> times)
	{
		// For example, a node totalling 5 ms with children of 3 ms and 1 ms has 1 ms of self time.
		var self = node.TotalMs - node.Children.Sum(c => c.TotalMs);
		var identity = node.Identity;
		var label = identity.IsSection ? parent + " › " + identity.Label : identity.Label;
		times.Add(new(label, identity.OperatorType, patch, self / FrameCount, node.TotalMs / FrameCount, (double) node.Calls / FrameCount));

		// Below a patch boundary, descendants are credited to the entered patch name, or to the
		// boundary's label when there is none.
		var childPatch = identity.IsPatchBoundary ? identity.EnteredPatchName ?? identity.Label : patch;
		node.Children.Apply(child => CollectSelfTimes(child, label, childPatch, times));
	}
	
	sealed class Node(OperatorExecutionTreeNode identity)
	{
		public OperatorExecutionTreeNode Identity => identity;
		public Time TotalMs { get; set; }
		public int Calls { get; set; }
		public bool HasException { get; set; }
		public List<Node> Children { get; } = [];

		/// <summary>
		/// Siblings merge only when all four fields are equal.
		/// </summary>
		public bool Matches(OperatorExecutionTreeNode node) =>
			node.Label == identity.Label && node.OperatorType == identity.OperatorType && node.IsPatchBoundary == identity.IsPatchBoundary && node.IsSection == identity.IsSection;
	}
}

readonly record struct OperatorSelfTime(OperatorName Label, OperatorType OperatorType, Patch? Patch, Time SelfMs, Time TotalMs, double CallsPerFrame);
