using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.Audio;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Loader for imported audio clips. The entry carries optional artifacts:
/// <list type="bullet">
/// <item><description><c>Audio.FullPcm</c> — decoded up front into float PCM together with its sample-rate /
/// channel-count metadata. Chosen when present.</description></item>
/// <item><description><c>Main</c> — the original container, kept as bytes together with its file extension.</description></item>
/// </list>
/// </summary>
public sealed class AudioAssetLoader : IVibeAssetLoader
{
    /// <summary>
    /// Prefers the pre-decoded PCM artifact over the original container; an entry with neither
    /// throws.
    /// </summary>
    public async Task<Asset> LoadAsync(string key, System.Collections.Generic.IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16)
    {
        var pcmArtifact = artifacts.FirstOrDefault(a => a.Role == "Audio.FullPcm");
        var mainArtifact = artifacts.FirstOrDefault(a => a.Role == "Main");
        var artifact = pcmArtifact ?? mainArtifact
            ?? throw new InvalidOperationException($"Audio asset '{key}' has no usable artifact.");

        var bytes = await context.DataProvider.LoadBytesAsync(artifact.Path);

        // On the PCM path the samples are decoded now, so only PcmBuffer is set and StreamBytes
        // and StreamExtension stay null.
        if (pcmArtifact is not null)
        {
            var pcm = AudioDecoder.DecodeAllF32(bytes, ".wav", out var channels, out var sampleRate);
            return new AudioSampleAsset(key, channels, sampleRate, null, null, pcm);
        }

        // On the container path Channels and SampleRate stay 0 and PcmBuffer is null; the
        // extension, e.g. ".ogg" for "sfx/hit.ogg", travels with the bytes.
        var extension = Path.GetExtension(artifact.Path);
        return new AudioSampleAsset(key, 0, 0, bytes, extension, null);
    }

    public void Unload(Asset asset, LoadingContext context)
    {
    }
}

/// <summary>
/// A loaded audio asset. The <c>Name</c> is the manifest key under which the asset is registered with
/// <see cref="IVibeAssetLookup"/>.
/// </summary>
/// <remarks>
/// The two fields <see cref="StreamBytes"/>/<see cref="StreamExtension"/> hold the original
/// container, while <see cref="PcmBuffer"/> holds the pre-decoded samples.
/// </remarks>
public sealed class AudioSampleAsset : Asset
{
    /// <summary>
    /// AudioAssetLoader passes either the container fields or the PCM buffer, never both.
    /// </summary>
    public AudioSampleAsset(
        string key,
        int channels,
        int sampleRate,
        byte[]? streamBytes,
        string? streamExtension,
        float[]? pcmBuffer)
    {
        _key = key;
        Channels = channels;
        SampleRate = sampleRate;
        StreamBytes = streamBytes;
        StreamExtension = streamExtension;
        PcmBuffer = pcmBuffer;
    }

    public override string Name => _key;
    public int Channels { get; }
    public int SampleRate { get; }
    public byte[]? StreamBytes { get; }
    public string? StreamExtension { get; }
    public float[]? PcmBuffer { get; }

    private string _key;
}
