namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Sequencer;

/// <summary>One clip on a sequencer lane, placed at a frame.</summary>
public sealed record SequencerClip(int Frame);
