using System.Linq;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Loader for raw binary blobs. No GL upload; the runtime hands the bytes back to whatever API consumes them (scene JSON, custom serialized format, etc.).
/// </summary>
public sealed class DataAssetLoader : IVibeAssetLoader
{
    public async Task<Asset> LoadAsync(string key, System.Collections.Generic.IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16)
    {
        // Without a Main artifact the key itself is read as the path, e.g. key "levels/1.bin"
        // loads that file.
        var path = artifacts.FirstOrDefault(a => a.Role == "Main")?.Path ?? key;
        var bytes = await context.DataProvider.LoadBytesAsync(path);
        return new DataAsset(key, bytes);
    }

    public void Unload(Asset asset, LoadingContext context) { }
}
