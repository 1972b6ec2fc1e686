using System.Linq;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Loader for fonts. Hands the font bytes to the render context as an ImGui font of the hinted size and
/// returns an <see cref="ImFontAsset"/> that receives the font pointer once it has been added.
/// </summary>
public sealed class FontAssetLoader : IVibeAssetLoader
{
    /// <summary>
    /// sizeHint is the font size handed to ImGui, 16 when the caller passes none.
    /// </summary>
    public async Task<Asset> LoadAsync(string key, System.Collections.Generic.IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16)
    {
        var path = artifacts.FirstOrDefault(a => a.Role == "Main")?.Path ?? key;
        var fontBytes = await context.DataProvider.LoadBytesAsync(path);
        var asset = new ImFontAsset(key);
        // The pointer arrives through the callback, so Ptr is set only once the render context has
        // added the font, possibly after this asset is returned.
        context.RenderContext.AddImGuiFont(fontBytes, sizeHint, ptr => asset.Ptr = ptr);
        return asset;
    }

    public void Unload(Asset asset, LoadingContext context)
    {
    }
}

/// <summary>Asset returned by <see cref="FontAssetLoader"/>; receives the ImGui font pointer.</summary>
public sealed class ImFontAsset : Asset
{
    public ImFontAsset(string key) => _key = key;
    public override string Name => _key;
    public ImFontPtr? Ptr { set => _ptr = value; }

    private string _key;
    private ImFontPtr? _ptr;
}
