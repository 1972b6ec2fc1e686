/*
 * Holds the older manifest shape as three settable lists of texture, font and data entries, each
 * pairing a key with a path; new instances start with empty lists and empty strings, never null.
 */
namespace Quadavel.Packages.Vibe.Player.Assets.Manifest;

/// <summary>The older manifest layout: plain lists of textures, fonts and data files.</summary>
public sealed class LegacyAssetManifest
{
    public List<LegacyTextureEntry> Textures { get; set; } = [];
    public List<LegacyFontEntry> Fonts { get; set; } = [];
    public List<LegacyDataEntry> Data { get; set; } = [];
}

public sealed class LegacyTextureEntry
{
    public string Key { get; set; } = "";
    public string Path { get; set; } = "";
}

public sealed class LegacyFontEntry
{
    public string Key { get; set; } = "";
    public string Path { get; set; } = "";
    /// <summary>
    /// A font entry with no size given keeps 16.
    /// </summary>
    public double Size { get; set; } = 16;
}

public sealed class LegacyDataEntry
{
    public string Key { get; set; } = "";
    public string Path { get; set; } = "";
}
