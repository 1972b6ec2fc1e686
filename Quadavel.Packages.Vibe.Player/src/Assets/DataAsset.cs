using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A raw binary blob (a <see cref="Manifest.DataEntry"/> asset).</summary>
public sealed class DataAsset : Asset
{
    /// <summary>
    /// The array is stored as given, not copied.
    /// </summary>
    public DataAsset(string key, byte[] bytes)
    {
        _key = key;
        Bytes = bytes;
    }

    public override string Name => _key;

    /// <summary>The raw bytes.</summary>
    public byte[] Bytes { get; }

    private string _key;
}
