/*
 * Positional record matching the metrics JSON that SdfFontAssetLoader deserializes and
 * SdfFontAsset.FromDto converts.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

public sealed record SdfFontMetricsDto(
    int AtlasWidth,
    int AtlasHeight,
    int Padding,
    byte OnedgeValue,
    float PixelDistScale,
    float ReferenceEmSize,
    SdfGlyphEntryDto[] Glyphs,
    SdfKerningEntryDto[] Kerning);
