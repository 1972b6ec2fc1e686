using StbImageSharp;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Framework-facing loader that decodes an image via StbImageSharp and uploads it via the loading context's render context.</summary>
public sealed class TextureAssetLoader : IVibeAssetLoader
{
  public async Task<Asset> LoadAsync(string key, IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16f)
  {
    // Falls back to the key when no artifact has the Main role.
    string path = artifacts.FirstOrDefault(a => a.Role == "Main")?.Path ?? key;
    byte[] bytes = await context.DataProvider.LoadBytesAsync(path);

    ImageResult decoded = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha);
    byte[] flipped = FlipVertically(decoded.Data, decoded.Width, decoded.Height);

    // RelativePath is the key, not the resolved path, so Name matches the key that Unload deletes.
    TextureAsset asset = new TextureAsset {RelativePath = key, Width = decoded.Width, Height = decoded.Height,
      SourceChannels = (int)decoded.SourceComp};
    context.RenderContext.UploadTexture(key, flipped, decoded.Width, decoded.Height,
      handle => { asset.GlTextureId = handle; });
    return asset;
  }

  public void Unload(Asset asset, LoadingContext context) => context.RenderContext.DeleteTexture(asset.Name);

  /// <summary>OpenGL reads textures bottom-up, while image formats are top-down. Flip rows so the image appears
  /// upright when rendered.</summary>
  internal static byte[] FlipVertically(byte[] data, int width, int height)
  {
    // Always four bytes per pixel, since decoding forces RGBA. With width 3 and height 2, row 0
    // (bytes 0–11) moves to offset 12.
    int rowBytes = width * 4;
    byte[] flipped = new byte[data.Length];
    for (int y=0; y < height; y++)
    {
      Array.Copy(data, y * rowBytes, flipped, (height - 1 - y) * rowBytes, rowBytes);
    }
    return flipped;
  }
}
