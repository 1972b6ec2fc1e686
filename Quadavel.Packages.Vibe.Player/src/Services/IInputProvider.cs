namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>The keyboard state of the current frame.</summary>
public interface IInputProvider;
