namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Turns one manifest entry's artifacts into a loaded asset, and releases it again.</summary>
public interface IVibeAssetLoader
{
    Task<Asset> LoadAsync(string key, IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16);
    void Unload(Asset asset, LoadingContext context);
}
