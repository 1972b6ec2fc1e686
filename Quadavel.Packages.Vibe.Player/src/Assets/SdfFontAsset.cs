/*
 * Holds a signed-distance-field font atlas and its metrics once loaded, and FromDto builds it from
 * the metrics DTO. Glyphs are keyed by codepoint, and kerning advances are keyed by a left and
 * right pair.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

public sealed class SdfFontAsset : Asset
{
    public required string RelativePath { get; init; }
    private uint _glTextureId;
    /// <summary>
    /// The setter is public, so the upload callback can fill in the texture handle after the asset
    /// has been built.
    /// </summary>
    public uint GlTextureId { set => _glTextureId = value; }
    public required int AtlasWidth { get; init; }
    public required int AtlasHeight { get; init; }
    public required int Padding { get; init; }
    private readonly byte _onedgeValue;
    public required byte OnedgeValue { init => _onedgeValue = value; }
    private readonly float _pixelDistScale;
    public required float PixelDistScale { init => _pixelDistScale = value; }
    public required float ReferenceEmSize { get; init; }
    public required IReadOnlyDictionary<int, SdfGlyphMetrics> Glyphs { get; init; }
    public required IReadOnlyDictionary<(int, int), float> Kerning { get; init; }
    public override string Name => RelativePath;

    /// <summary>
    /// ToDictionary throws on a repeated codepoint or a repeated left and right kerning pair, so
    /// the DTO must not contain duplicates.
    /// </summary>
    public static SdfFontAsset FromDto(string relativePath, uint glTextureId, SdfFontMetricsDto dto) => new()
    {
        RelativePath = relativePath,
        GlTextureId = glTextureId,
        AtlasWidth = dto.AtlasWidth,
        AtlasHeight = dto.AtlasHeight,
        Padding = dto.Padding,
        OnedgeValue = dto.OnedgeValue,
        PixelDistScale = dto.PixelDistScale,
        ReferenceEmSize = dto.ReferenceEmSize,
        Glyphs = dto.Glyphs.ToDictionary(
            g => g.Codepoint,
            g => new SdfGlyphMetrics(g.X, g.Y, g.Width, g.Height, g.XOffset, g.YOffset, g.AdvanceWidth, g.LeftSideBearing)),
        Kerning = dto.Kerning.ToDictionary(k => (k.Left, k.Right), k => k.Advance),
    };
}
