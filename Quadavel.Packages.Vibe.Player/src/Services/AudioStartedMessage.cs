/*
 * Value-type messages marking audio start, stop, and a seek to Position.
 */
namespace Quadavel.Packages.Vibe.Player.Services;

public readonly record struct AudioStartedMessage;

public readonly record struct AudioStoppedMessage;

public readonly record struct AudioSeekedMessage(TimeSpan Position);
