namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>A clock that can follow the audio mixer's position.</summary>
public interface IAudioClockSource
{
    void UseAudioClock(IAudioService svc);
}
