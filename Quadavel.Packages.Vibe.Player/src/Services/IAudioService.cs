namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// The audio output: plays one <see cref="IAudioProvider"/> and reports the mixer position, which
/// the clock follows while a provider is active.
/// </summary>
public interface IAudioService
{
    int SampleRate { get; }

    /// <summary>True while a provider is set and feeding the mixer.</summary>
    bool HasActiveProvider { get; }

    /// <summary>The mixer position of what has been played.</summary>
    TimeSpan CurrentPosition { get; }

    IAudioProvider? Provider { get; }

    void Play();
    void Pause();
    void Stop();
    void Seek(TimeSpan position);
    void SetProvider(IAudioProvider? provider);
}
