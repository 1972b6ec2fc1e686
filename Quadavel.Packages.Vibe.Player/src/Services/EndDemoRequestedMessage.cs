namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Asks the demo to end Duration seconds from now; 0 ends it at once.
/// </summary>
public readonly record struct EndDemoRequestedMessage(float Duration);
