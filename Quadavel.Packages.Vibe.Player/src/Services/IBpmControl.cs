namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Marks the clock as the holder of the tempo.</summary>
public interface IBpmControl;
