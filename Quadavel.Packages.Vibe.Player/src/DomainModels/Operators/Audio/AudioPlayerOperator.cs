using System.Linq;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Audio;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Audio;

/// <summary>
/// Plays a baked audio sample through <see cref="IAudioService"/>, chosen at runtime by key
/// and resolved through <see cref="IVibeAssetLookup"/>.
///
/// <para>Feed "Key" the key of the loaded <see cref="AudioSampleAsset"/>. When it resolves, the
/// operator creates the matching provider — PCM samples wrapped by
/// <see cref="PcmBufferProvider"/>, MP3 bytes streamed by <see cref="DrMp3StreamProvider"/>,
/// other formats decoded whole up front. Switching keys at runtime tears the old provider
/// down and swaps in the new one.</para>
///
/// <para>Seek and stop messages reposition the provider so playback follows the clock.</para>
///
/// <para>On detach the operator stops the shared audio service if it owns the output and
/// releases its provider.</para>
/// </summary>
public sealed class AudioPlayerOperator
    : Operator,
        IListener<AudioSeekedMessage>,
        IListener<AudioStoppedMessage> {
    private readonly ValuePort<string?> _key;
    private IDisposable? _currentProvider;
    private string? _loadedKey;
    private string? _missLoggedKey;
    private int _lastExecutedFrame = int.MinValue;
    /// <summary>
    /// True when this operator's provider is the one published to the shared audio service.
    /// The service must only be told to stop when this operator actually owns the output.
    /// </summary>
    private bool OwnsOutput => _currentProvider is { } provider && Audio.Provider == provider;

    [Dependency]
    public required IAudioService Audio { get; init; }

    [Dependency]
    public required IVibeAssetLookup Assets { get; init; }

    [Dependency]
    public required IEventAggregatorService Events { get; init; }

    public AudioPlayerOperator() {
        _key = this.AddInValue<string?>("Key", null);
        Execute = OnFrame;
        _key.ValueChanged += OnKeyChanged;
    }

    void IListener<AudioSeekedMessage>.OnDataReceived(in AudioSeekedMessage msg) {
        // Time is converted to a frame index at the output rate, truncated, for example 2.5 s at
        // 48000 Hz gives 120000.
        SeekProvider((int)(msg.Position.TotalSeconds * Audio.SampleRate));
    }

    void IListener<AudioStoppedMessage>.OnDataReceived(in AudioStoppedMessage _) {
        SeekProvider(0);
    }

    // ---- Lifecycle ----------------------------------------------------------

    protected override void OnAttachedToPatch(Patch patch) {
        Events.AddListener(this);
        Assets.AssetReplaced += OnAssetReplaced;
    }

    protected override void OnDetachedFromPatch(Patch patch) {
        Events.RemoveListener(this);
        Assets.AssetReplaced -= OnAssetReplaced;
        // Ownership is checked before ReleaseProvider clears the provider, so that Stop is reached
        // only while this operator's provider is the published one.
        if (OwnsOutput) {
            Audio.Stop();
        }
        ReleaseProvider();
        _loadedKey = null;
    }

    private void OnAssetReplaced(string key) {
        if (key != _loadedKey) {
            return;
        }
        // Clearing the loaded key makes the next frame rebuild the provider from the replaced
        // asset; the old provider keeps playing until then.
        _loadedKey = null;
    }

    // ---- Frame / key tracking -----------------------------------------------

    private void OnFrame() {
        var key = _key.Value;
        // This runs before the null check, so the last executed frame is updated even on frames
        // without a key.
        var resumedExecution = HasResumedExecution();
        if (key is null) return;
        if (key != _loadedKey) {
            TryActivateKey(key);
            return;
        }

        // Another provider may have been published in the meantime — re-assert ownership on resume.
        if (resumedExecution && !OwnsOutput) {
            Audio.SetProvider(_currentProvider as IAudioProvider);
        }
    }

    private bool HasResumedExecution() {
        var currentFrame = Owner?.LastExecutedFrame ?? -1;
        // The frame counts as resumed when the owner reports no frame or at least one frame was
        // skipped. For example, after 10 a current frame of 11 is not a resume, but 14 is.
        var resumed = currentFrame < 0 || currentFrame - _lastExecutedFrame > 1;
        _lastExecutedFrame = currentFrame;
        return resumed;
    }

    private void OnKeyChanged() {
        var key = _key.Value;
        if (key == _loadedKey) return;

        // A null key releases the provider at once instead of waiting for the next frame.
        if (key is null) {
            ReleaseProvider();
            _loadedKey = null;
            return;
        }

        // Only switch the shared output while this operator owns it — otherwise OnFrame
        // activates the new key.
        if (OwnsOutput) {
            TryActivateKey(key);
        }
    }

    private void TryActivateKey(string key) {
        var asset = Assets?.TryGetAsset<AudioSampleAsset>(key);
        // A missing asset leaves the current provider and loaded key unchanged, so the next frame
        // tries this key again.
        if (asset is null) {
            LogMissOnce(key);
            return;
        }

        // The new provider is built before the old one is released, so if creation throws, the
        // current provider stays in place.
        var provider = CreateProvider(asset);
        ReleaseProvider();
        _currentProvider = provider;
        _loadedKey = key;
        Audio.SetProvider(provider as IAudioProvider);
    }

    /// <summary>
    /// Logs a missing asset once per key, listing the loaded audio keys.
    /// </summary>
    private void LogMissOnce(string key) {
        // Repeated misses for the same key log once; the warning repeats only after a different
        // key has missed in between.
        if (key == _missLoggedKey) {
            return;
        }
        _missLoggedKey = key;
        var loaded = string.Join(", ", Assets.GetLoadedKeys<AudioSampleAsset>());
        Owner?.Log?.LogWarn(
            $"AudioPlayer: no audio asset '{key}' loaded. Loaded audio keys: [{loaded}]");
    }

    // ---- Seek on scrub event ------------------------------------------------

    private void SeekProvider(int framePosition) {
        // Only PCM and MP3 providers can seek; any other provider type ignores seek and stop.
        switch (_currentProvider) {
            case PcmBufferProvider pcm:
                pcm.Seek(framePosition);
                break;
            case DrMp3StreamProvider mp3:
                mp3.Seek(framePosition);
                break;
        }
    }

    // ---- Provider lifecycle -------------------------------------------------

    private IDisposable CreateProvider(AudioSampleAsset asset) {
        // A PCM buffer takes precedence over stream bytes when an asset carries both.
        if (asset.PcmBuffer is { } pcm) {
            return new PcmBufferProvider(pcm, asset.Channels, asset.SampleRate, Audio.SampleRate);
        }

        if (asset.StreamBytes is { } bytes) {
            // Lowercasing lets ".MP3" take the streaming path as well.
            var ext = (asset.StreamExtension ?? string.Empty).ToLowerInvariant();
            // MP3 is streamed; other formats are decoded whole up front.
            if (ext == ".mp3") {
                return new DrMp3StreamProvider(bytes, Audio.SampleRate);
            }

            // An asset without an extension is decoded as ".wav".
            var decoded = AudioDecoder.DecodeAllF32(bytes, ext.Length > 0 ? ext : ".wav", out var ch, out var sr);
            return new PcmBufferProvider(decoded, ch, sr, Audio.SampleRate);
        }

        throw new InvalidOperationException(
            $"AudioSampleAsset '{asset.Name}' has no usable payload."
        );
    }

    private void ReleaseProvider() {
        // The provider is unpublished before it is disposed, so the shared service never holds a
        // disposed provider.
        if (OwnsOutput) {
            Audio.SetProvider(null);
        }
        _currentProvider?.Dispose();
        _currentProvider = null;
    }
}
