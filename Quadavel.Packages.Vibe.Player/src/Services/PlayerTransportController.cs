using System;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Thin facade over the transport interfaces (<see cref="ITimeProvider"/>, <see cref="IPlaybackControl"/>, <see cref="ISeekable"/>)
/// that bundles the audio-device sync that every "actually-play" and "actually-seek" must trigger.
/// Consumers get one object to depend on instead of juggling four (and remembering which pair has to move together).
/// </summary>
public sealed class PlayerTransportController
{
    /// <summary>
    /// Default seek step.
    /// </summary>
    public static readonly TimeSpan DefaultStep = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Larger seek step.
    /// </summary>
    public static readonly TimeSpan CoarseStep = TimeSpan.FromSeconds(30);

    /// <summary>
    /// True if playback is halted.
    /// </summary>
    public bool IsPaused => _playback.IsPaused;

    private readonly ITimeProvider _time;
    private readonly IPlaybackControl _playback;
    private readonly ISeekable _seekable;
    private readonly IAudioService _audio;

    public PlayerTransportController(ITimeProvider time, IPlaybackControl playback, ISeekable seekable, IAudioClockSource clockSource, IAudioService audio)
    {
        _time = time;
        _playback = playback;
        _seekable = seekable;
        _audio = audio;

        // Time follows the audio mixer whenever the service has an active provider.
        clockSource.UseAudioClock(audio);
    }

    public void TogglePlayPause()
    {
        if (IsPaused) Play(); else Pause();
    }

    public void Pause()
    {
        // The guard means a repeated Pause leaves the audio device untouched, and the same holds
        // for Play.
        if (_playback.IsPaused) return;
        _playback.Pause();
        _audio.Pause();
    }

    public void Play()
    {
        if (!_playback.IsPaused) return;
        _playback.Play();
        _audio.Play();
    }

    /// <summary>
    /// The delta is applied to the transformed elapsed time, not raw wall time.
    /// </summary>
    public void Seek(TimeSpan delta) => SeekTo(_time.Elapsed + delta);

    public void SeekToStart() => SeekTo(TimeSpan.Zero);

    public void StepFrame(int direction)
    {
        // Pausing first keeps the clock from moving past the stepped frame. One step is 1/60 s, so
        // direction -1 moves back about 16.7 ms.
        Pause();
        Seek(TimeSpan.FromSeconds(direction * (1.0 / 60.0)));
    }

    private void SeekTo(TimeSpan target)
    {
        // A target before zero is clamped, so seeking back past the start lands at zero.
        if (target < TimeSpan.Zero) target = TimeSpan.Zero;
        // Audio is seeked before the clock, so the clock's audio baseline reset reads the position
        // the audio service has just recorded.
        _audio.Seek(target);
        _seekable.Seek(target);
    }
}
