/*
 * Builds the diagnostics descriptor for an executed operator or a timing section: a name, the
 * type, an optional summary and two flags. Subpatch files, subpatch providers with a loaded inner
 * patch, and sequencers set the fourth argument, while ForSection sets only the fifth.
 */
using System.Linq;

using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Helpers that describe captured operator executions for diagnostics.
/// </summary>
internal static class OperatorExecutionDescriptorFactory
{
    /// <summary>
    /// Creates the descriptor for an executed operator.
    /// </summary>
    public static OperatorExecutionDescriptor From(Operator op)
    {
        // Falls back from label to technical name to type, then to the literal "op" when all three
        // are null.
        var name = op.Label ?? op.TechnicalName ?? op.Type ?? "op";
        var type = op.Type;

        switch (op)
        {
            // This case comes before the provider case, so a file operator whose inner patch is
            // null still matches here, with its path as the summary.
            case DomainModels.Operators.Subpatch.SubpatchFileOperator file:
                {
                    var summary = file.InnerPatch?.Name ?? file.Path.ToString();
                    return new(name, type, summary, true, false);
                }

            case DomainModels.Operators.Subpatch.ISubpatchProvider { InnerPatch: not null }:
                return new(name, type, null, true, false);

            case DomainModels.Operators.Sequencer.SequencerOperator sequencer:
                {
                    var totalClips = sequencer.Lanes.Sum(l => l.Clips.Count);
                    var laneCount = sequencer.Lanes.Count;
                    // Singular only for exactly one, so 3 clips over 1 lane gives "3 clips across
                    // 1 lane".
                    var summary = $"{totalClips} clip{(totalClips == 1 ? "" : "s")} across {laneCount} lane{(laneCount == 1 ? "" : "s")}";
                    return new(name, type, summary, true, false);
                }
        }

        return new(name, type, null, false, false);
    }

    /// <summary>
    /// Creates the descriptor for a named <see cref="TimingSection"/> scope.
    /// </summary>
    public static OperatorExecutionDescriptor ForSection(string name) => new(name, "Section", null, false, true);
}
