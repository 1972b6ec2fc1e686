namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// Chooses the audio service of the platform:
/// a wasm player plays through its own audio runtime, a
/// console creates OpenAL, and a platform without a device
/// plays silent instead of failing.
/// </summary>
public static class AudioServiceFactory
{
    /// <summary>
    /// Creates the device's service, and falls back to the
    /// service that plays nothing when the device is not
    /// there, so that a player without one still shows the
    /// film.
    /// </summary>
    public static IAudioService CreateDevice(Func<IAudioService> create, ILogService log)
    {
        try
        {
            // Any exception from create, not only a missing device, falls back to silence. Only
            // its message is logged.
            return create();
        }
        catch (Exception exception)
        {
            log.LogWarn("No audio device, playing silent: " + exception.Message);
            return new NullAudioService();
        }
    }

    /// <summary>
    /// Creates the OpenAL service, falling back to the service
    /// that plays nothing when OpenAL is not there, so that a
    /// player without OpenAL still shows the film.
    /// </summary>
    public static IAudioService CreateOpenAl(IEventAggregatorService events, ILogService log)
    {
        // The lambda defers construction so a failure inside it is caught by CreateDevice.
        return CreateDevice(() => new OpenAlAudioService(events, 44100), log);
    }
}
