namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Sequencer;

/// <summary>One clip on a sequencer lane, placed at a frame.</summary>
public sealed record SequencerClip(Guid Id, string DisplayName, int Frame, float Duration, float SourceOffset, string DefinitionId, float Opacity = 1);
