namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Sequencer;

/// <summary>The sequencer: lanes of clips.</summary>
public sealed class SequencerOperator : Operator
{
    public List<SequencerLane> Lanes { get; } = [];
}
