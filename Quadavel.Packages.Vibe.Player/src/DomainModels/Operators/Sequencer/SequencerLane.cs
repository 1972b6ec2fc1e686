using System.Linq;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Sequencer;

public sealed class SequencerLane {
    public List<SequencerClip> Clips {
        // Each read sorts the stored list by Frame and returns it, so changes through it are kept;
        // OrderBy is stable, so clips on the same frame keep their stored order.
        get {
            var sorted = field.OrderBy(clip => clip.Frame).ToList();
            field.Clear();
            field.AddRange(sorted);
            return field;
        }
        private set;
    } = [];
}
