using System.Linq;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Sequencer;

public sealed class SequencerLane {
    public List<SequencerClip> Clips {
        // Each read returns a new list sorted by Frame; OrderBy is stable, so clips on the same
        // frame keep their stored order.
        get => field.OrderBy(clip => clip.Frame).ToList();
        private set;
    } = [];
}
