namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// It has no fields; the type alone is the request.
/// </summary>
public readonly record struct EndDemoRequestedMessage;
