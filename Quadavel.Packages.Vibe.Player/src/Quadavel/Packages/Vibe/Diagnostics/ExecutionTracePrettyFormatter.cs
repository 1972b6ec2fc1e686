/*
 * Turns an execution tree into text lines drawn with box-drawing branches, each node numbered by a
 * path such as #1 or #1.2. A plain node that is the only entry at its level and has one plain
 * child is flattened: the child is drawn at the same depth and takes the next number from the same
 * counter. For example, a lone chain a→b→c prints #1, #2 and #3 in one column. The counters are
 * one-element arrays so that recursive calls increment a shared value.
 */
using System.Globalization;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Diagnostics;

static class ExecutionTracePrettyFormatter
{
	public static string[] Render(IReadOnlyList<OperatorExecutionTreeNode> roots)
	{
		var lines = new List<string>();
		var scopeCounter = new[] { 0 };

		for (var i = 0; i < roots.Count; i++)
		{
			AppendNode(lines, roots[i], "", "", scopeCounter, roots.Count == 1, i == roots.Count - 1);
		}

		return [.. lines];
	}

	private static void AppendNode(ICollection<string> lines, OperatorExecutionTreeNode node, string prefix, string pathPrefix, int[] scopeCounter, bool isSoleEntry, bool isLast)
	{
		var path = NextPath(pathPrefix, ++scopeCounter[0]);
		// A chainable node that has siblings cannot flatten. Instead, its one child is drawn
		// indented beneath it with a fresh counter and an extended path.
		var continues = ShouldContinueChainWith(node) && isSoleEntry;
		var scopeOnly = ShouldContinueChainWith(node) && !isSoleEntry;
		// A flattened node uses ├─ even when it is last, because its child continues on the same
		// column.
		var branch = !continues && isLast ? "└─ " : "├─ ";

		lines.Add(prefix + branch + FormatNode(node, path));

		if (continues)
		{
			// Passes the parent's path prefix, not this node's path, so the child is numbered as
			// the next sibling.
			AppendNode(lines, node.Children[0], prefix, pathPrefix, scopeCounter, true, isLast);
			return;
		}

		if (scopeOnly)
		{
			var childPrefix = prefix + (isLast ? "   " : "│  ");
			AppendNode(lines, node.Children[0], childPrefix, path, new[] { 0 }, true, true);
			return;
		}

		var continuation = prefix + (isLast ? "   " : "│  ");
		var childCounter = new[] { 0 };
		var isChildSole = node.Children.Count == 1;

		for (var i = 0; i < node.Children.Count; i++)
		{
			AppendNode(lines, node.Children[i], continuation, path, childCounter, isChildSole, i == node.Children.Count - 1);
		}
	}

	private static string NextPath(string pathPrefix, int scopeIndex) =>
		pathPrefix.Length == 0
			? "#" + scopeIndex.ToString(CultureInfo.InvariantCulture)
			: pathPrefix + "." + scopeIndex.ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// Chaining needs exactly one child, and neither the node nor that child may be a patch
	/// boundary, a section or an exception.
	/// </summary>
	private static bool ShouldContinueChainWith(OperatorExecutionTreeNode node) =>
		!node.IsPatchBoundary && !node.IsSection && !node.HasException && node.Children.Count == 1
		&& !node.Children[0].IsPatchBoundary && !node.Children[0].IsSection && !node.Children[0].HasException;

	private static string FormatNode(OperatorExecutionTreeNode node, string path)
	{
		var text = path + " " + node.Label;

		if (node.IsSection)
		{
			text += " [section]";
		}
		else if (node.IsPatchBoundary && !string.IsNullOrWhiteSpace(node.EnteredPatchName))
		{
			// A boundary with no entered patch name falls through to the plain operator-type
			// branch.
			text += $" [{node.OperatorType ?? "Subpatch"}, patch={node.EnteredPatchName}]";
		}
		else if (!string.IsNullOrWhiteSpace(node.OperatorType))
		{
			text += $" {node.OperatorType}";
		}

		// Prints up to three decimals without trailing zeros, so 1.5 becomes "1.5ms".
		text += " " + node.TotalMs.ToString("0.###", CultureInfo.InvariantCulture) + "ms";

		if (node.HasException)
		{
			text += " [exception]";
		}

		return text;
	}
}
