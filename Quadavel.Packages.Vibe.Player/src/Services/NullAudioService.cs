using System;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Silent fallback used when no audio service has been registered - head-less tests, tools, and environments without a working audio device.
/// Every mutation is a silent no-op.
/// Consumers always get a usable instance, so they never carry null checks or "is audio ready yet?" ordering headaches.
/// </summary>
public sealed class NullAudioService : IAudioService
{
    /// <summary>
    /// This is a fixed nonzero rate, so code that sizes buffers by sample rate still works without
    /// a device.
    /// </summary>
    public int SampleRate => 44100;

    /// <inheritdoc cref="IAudioService.HasActiveProvider"/>
    public bool HasActiveProvider => false;

    /// <inheritdoc cref="IAudioService.CurrentPosition"/>
    public TimeSpan CurrentPosition => TimeSpan.Zero;

    public void Play()
    {
    }

    public void Pause()
    {
    }

    public void Stop()
    {
    }

    /// <summary>
    /// With a null provider and HasActiveProvider false, clock consumers fall back to the wall
    /// clock.
    /// </summary>
    public IAudioProvider? Provider => null;

    public void Seek(TimeSpan position)
    {
    }

    public void SetProvider(IAudioProvider? provider)
    {
    }
}
