namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Pauses and resumes the clock.</summary>
public interface IPlaybackControl
{
    bool IsPaused { get; }
    void Pause();
    void Play();
}
