using System;

using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

using Silk.NET.Core.Attributes;
using Silk.NET.OpenAL;
using Silk.NET.OpenAL.Extensions.Enumeration;
using Silk.NET.OpenAL.Extensions.Soft;

namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// OpenAL-backed <see cref="IAudioService"/>.
/// One static instance at a time, since the platform callback below carries no user pointer.
/// </summary>
public sealed class OpenAlAudioService : IAudioService, IDisposable
{
    /// <summary>
    /// This is static because the buffer callback gets no user pointer. Constructing a second
    /// service replaces the first as the callback target.
    /// </summary>
    private static OpenAlAudioService? Instance;

    private readonly AL _al;
    private readonly ALContext _alc;

    private readonly System.Threading.Lock _lock = new();
    private IAudioProvider? _provider;

    /// <summary>
    /// Linear multiplier on the rendered signal. 1.0 by default; 0.0 silences the output without stopping the playback clock.
    /// Read by <see cref="FillBuffer"/> on the OpenAL callback thread under <see cref="_lock"/>.
    /// </summary>
    public float MasterVolume { get; } = 1.0f;

    /// <summary>
    /// Last clock position that the main thread has confirmed via <see cref="Seek"/>.
    /// The OpenAL mixer drifts independently of the wall clock, so position queries subtract this offset to keep <see cref="CurrentPosition"/> consistent with the last intentional seek.
    /// </summary>
    private double _positionBaselineSeconds;
    /// <summary>
    /// This is the source's SecOffset read at the last Seek. It is subtracted so the position
    /// counts only mixer progress since then.
    /// </summary>
    private float _alOffsetBaselineSeconds;

    private readonly uint _bufId;
    private readonly uint _srcId;
    private readonly IEventAggregatorService _events;

    /// <inheritdoc />
    /// <remarks>
    /// Read under <see cref="_lock"/> so it pairs with <see cref="SetProvider(IAudioProvider)"/> swaps.
    /// </remarks>
    public IAudioProvider? Provider
    {
        get
        {
            using (_lock.EnterScope())
            {
                return _provider;
            }
        }
    }

    /// <inheritdoc />
    public bool HasActiveProvider
    {
        get
        {
            using (_lock.EnterScope())
            {
                return _provider is not null;
            }
        }
    }

    /// <inheritdoc />
    public int SampleRate { get; }

    /// <summary>
    /// Current clock position relative to the last intentional seek, computed from the source's sample offset minus the position recorded at <see cref="Seek(TimeSpan)"/>.
    /// </summary>
    public TimeSpan CurrentPosition
    {
        get
        {
            _al.GetSourceProperty(_srcId, SourceFloat.SecOffset, out float secOffset);
            // For example, a seek to 10 s taken when the offset was 3 s reads 11.5 s once the
            // offset reaches 4.5 s.
            return TimeSpan.FromSeconds(_positionBaselineSeconds + (secOffset - _alOffsetBaselineSeconds));
        }
    }

    public unsafe OpenAlAudioService(IEventAggregatorService events, int sampleRate = 44100)
    {
        _events = events;
        SampleRate = sampleRate;

        _al = AL.GetApi(true);
        _alc = ALContext.GetApi(true);

        var defaultDevice = GetDefaultDeviceName();
        var device = _alc.OpenDevice(defaultDevice);
        if (device == null) throw new InvalidOperationException("No OpenAL device.");
        var context = _alc.CreateContext(device, null);
        _alc.MakeContextCurrent(context);

        _bufId = _al.GenBuffers(1)[0];
        _srcId = _al.GenSource();

        // Samples reach OpenAL only through this extension, so the service cannot run without it
        // and construction fails.
        if (!_al.TryGetExtension<SoftCallbackBuffer>(out var softCallback))
        {
            throw new InvalidOperationException("AL_SOFT_callback_buffer extension not available.");
        }

        // The user pointer passed is null, which is why the callback reaches this instance through
        // the static field.
        softCallback.BufferCallback(
            _bufId,
            (BufferFormat)0x10011,
            SampleRate,
            PfnBufferCallback.From(new BufferCallbackType(BufferCallback)),
            null);

        if (_al.GetError() != AudioError.NoError)
        {
            throw new InvalidOperationException("Failed to set up OpenAL callback buffer.");
        }

        _al.SetSourceProperty(_srcId, SourceInteger.Buffer, _bufId);
        // OpenAL keeps an error until it is read, so this read clears any error from attaching the
        // buffer before a later check sees it.
        _al.GetError();
        // Set only once construction has succeeded, so a failed one leaves no stale instance. The
        // callback runs only while the source plays, so it still finds this instance.
        Instance = this; // only one instance at a time (callback-buffer limitation)
    }

    public void Play() => _al.SourcePlay(_srcId);

    public void Pause() => _al.SourcePause(_srcId);

    public void Stop()
    {
        _al.SourceStop(_srcId);
        // Both baselines return to zero, so after a stop the position reads straight from the
        // source's own offset.
        _positionBaselineSeconds = 0;
        _alOffsetBaselineSeconds = 0;
        _events.SendMessage(new AudioStoppedMessage());
    }

    /// <summary>
    /// Record <paramref name="position"/> as the new clock origin so later position reads account for the mixer's sample-offset drift.
    /// Safe to call while the source is playing, since the offset is a delta, not an absolute reset.
    /// </summary>
    public void Seek(TimeSpan position)
    {
        // The current offset and the new position are recorded together, so later reads add only
        // the mixer's progress from this point.
        _al.GetSourceProperty(_srcId, SourceFloat.SecOffset, out float secOffsetNow);
        _positionBaselineSeconds = position.TotalSeconds;
        _alOffsetBaselineSeconds = secOffsetNow;
        _events.SendMessage(new AudioSeekedMessage(position));
    }

    /// <inheritdoc />
    public void SetProvider(IAudioProvider? provider)
    {
        using (_lock.EnterScope())
        {
            _provider = provider;
        }
    }

    public unsafe void Dispose()
    {
        // The source is stopped first, so it is halted before it and its buffer are deleted.
        Stop();
        _al.DeleteSource(_srcId);
        _al.DeleteBuffer(_bufId);
        // The device handle is not stored, so it is recovered through the current context.
        var ctx = _alc.GetCurrentContext();
        var dev = _alc.GetContextsDevice(ctx);
        // The context is destroyed first, since a device with a live context does not close.
        _alc.MakeContextCurrent((Context*)null);
        _alc.DestroyContext(ctx);
        _alc.CloseDevice(dev);
        _alc.Dispose();
        _al.Dispose();
        // This is cleared last. Callbacks that arrive afterwards find no instance and just return
        // the full byte count.
        Instance = null;
    }

    private unsafe string GetDefaultDeviceName()
    {
        if (!_alc.TryGetExtension<Enumeration>(null, out var enumeration))
            return string.Empty;
        return enumeration.GetString(null, GetEnumerationContextString.DefaultDeviceSpecifier);
    }

    /// <summary>
    /// Fill <paramref name="buffer"/> with the active provider's output, then scale it by <see cref="MasterVolume"/>.
    /// Reads under <see cref="_lock"/> so it pairs atomically with <see cref="SetProvider(IAudioProvider)"/> swaps; volume is captured before the lock releases so a mid-buffer change does not split the output across two levels.
    /// </summary>
    private void FillBuffer(Span<float> buffer)
    {
        float volume;
        using (_lock.EnterScope())
        {
            // With no provider or zero volume, silence is written and rendering is skipped.
            if (_provider is null || MasterVolume == 0)
            {
                buffer.Clear();
                return;
            }

            _provider.FillStereoF32(buffer);
            // Volume is read inside the lock together with the provider, so one buffer uses a
            // single level.
            volume = MasterVolume;
        }

        // At unit volume the scaling loop is skipped.
        if (volume != 1f)
        {
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] *= volume;
            }
        }
    }

    /// <summary>
    /// Runs on OpenAL's mixer thread. Returning numBytes reports the whole request as filled.
    /// </summary>
    private static unsafe int BufferCallback(void* userPtr, void* data, int numBytes)
    {
        var audio = Instance; // captured once so the callback sees a consistent reference across the call
        if (audio is null)
        {
            return numBytes;
        }

        // For example, a 4096-byte request becomes a span of 1024 floats.
        var floats = new Span<float>(data, numBytes / sizeof(float));
        audio.FillBuffer(floats);
        return numBytes;
    }
}
