using System.Collections.Generic;
using System.Linq;
using Quadavel.Packages.Vibe.Player.Extensions;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>
/// Gathers and orders the work for a load-time prewarm pass. Kept free of any backend or
/// services knowledge: it only discovers <see cref="IPrewarmable"/> operators (and those
/// nested inside patch-in-patch operators) and sorts them by <see cref="IPrewarmable.PrewarmOrder"/>,
/// leaving the actual driving to whoever called it.
/// </summary>
public static class PrewarmCollector
{
    /// <summary>
    /// Returns every <see cref="IPrewarmable"/> reachable from <paramref name="root"/> - its own
    /// operators plus the operators of any nested patches, recursively - ordered by
    /// <see cref="IPrewarmable.PrewarmOrder"/>. The sort is stable, so prewarmables that share an
    /// order value keep the order they appear in the patch.
    /// </summary>
    public static IReadOnlyList<IPrewarmable> Collect(Patch root)
    {
        var found = new List<IPrewarmable>();
        // Already-walked patches are skipped, so a patch reached twice, or through a cycle, is
        // collected once and the recursion ends.
        var visited = new HashSet<Patch>();
        CollectInto(root, found, visited);
        // OrderBy is stable, so equal PrewarmOrder values keep discovery order: this patch's
        // operators first, then each nested patch depth-first.
        return found.OrderBy(prewarmable => prewarmable.PrewarmOrder).ToArray();
    }

    private static void CollectInto(Patch patch, List<IPrewarmable> found, HashSet<Patch> visited)
    {
        if (!visited.Add(patch)) return;

        found.AddRange(patch.Entities.OfType<IPrewarmable>());
        
        // Nested patches are walked only after this patch's own prewarmables have been added.
        patch.Entities.OfType<INestedPatchProvider>().SelectMany(provider => provider.NestedPatches).ToArray().Apply(nested => CollectInto(nested, found, visited));
    }
}
