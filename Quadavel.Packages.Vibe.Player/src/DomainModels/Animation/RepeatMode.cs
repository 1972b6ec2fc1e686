namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>What a timeline does past its duration.</summary>
public enum RepeatMode
{
    Off = 0,
    Loop,
    Mirror
}
