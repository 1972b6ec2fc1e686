namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>The phases of a load, each with its own weight in the overall progress.</summary>
public enum LoadingPhase
{
    Read,
    Upload,
    Setup,
    Shaders,
    Warmup
}
