/*
 * Loads an SDF font from two artifacts: an atlas image decoded to RGBA by StbImageSharp, and a
 * JSON metrics file read with a source-generated serializer context. The atlas rows are reversed
 * before upload. The asset is created with texture id 0, and the render context's callback sets
 * the real handle whenever it is invoked. The upload and Unload both key the texture by the atlas
 * path, which is also the asset's name.
 */
using System.Text.Json;
using StbImageSharp;

namespace Quadavel.Packages.Vibe.Player.Assets;

public sealed class SdfFontAssetLoader : IVibeAssetLoader
{
    public async Task<Asset> LoadAsync(
        string key,
        IReadOnlyList<AssetArtifact> artifacts,
        LoadingContext context,
        float sizeHint = 16f)
    {
        string atlasPath   = ArtifactPath(artifacts, "Font.SdfAtlas");
        string metricsPath = ArtifactPath(artifacts, "Font.SdfMetrics");

        byte[] atlasBytes  = await context.DataProvider.LoadBytesAsync(atlasPath);
        ImageResult image  = ImageResult.FromMemory(atlasBytes, ColorComponents.RedGreenBlueAlpha);
        // Decoding forces four components per pixel, which the row arithmetic in FlipVertically
        // relies on.
        byte[] pixels      = FlipVertically(image.Data, image.Width, image.Height);

        string metricsJson = await context.DataProvider.LoadTextAsync(metricsPath);
        // The null-forgiving operator assumes the metrics text is never the JSON literal null.
        SdfFontMetricsDto dto = JsonSerializer.Deserialize(metricsJson, DemoSerializerContext.Default.SdfFontMetricsDto)!;

        var asset = SdfFontAsset.FromDto(atlasPath, glTextureId: 0, dto);
        context.RenderContext.UploadTexture(atlasPath, pixels, image.Width, image.Height, handle => asset.GlTextureId = handle);
        return asset;
    }

    public void Unload(Asset asset, LoadingContext context)
        => context.RenderContext.DeleteTexture(asset.Name);

    /// <summary>
    /// A missing role throws before any bytes are loaded, because both paths are resolved first.
    /// </summary>
    private static string ArtifactPath(IReadOnlyList<AssetArtifact> artifacts, string role)
        => artifacts.FirstOrDefault(a => a.Role == role)?.Path
           ?? throw new InvalidOperationException("SDF font asset has no '" + role + "' artifact.");

    /// <summary>
    /// Example: width 2 and height 3 give 8-byte rows, so source row 0 lands at offset 16 and row 2
    /// at offset 0.
    /// </summary>
    internal static byte[] FlipVertically(byte[] data, int width, int height)
    {
        int rowBytes = width * 4;
        var flipped  = new byte[data.Length];
        for (int y = 0; y < height; y++)
            Array.Copy(data, y * rowBytes, flipped, (height - 1 - y) * rowBytes, rowBytes);
        return flipped;
    }
}
