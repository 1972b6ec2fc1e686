/*
 * Contract for fetching loaded assets by key and type, listing loaded keys, and announcing
 * replaced keys.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>The loaded assets, by key.</summary>
public interface IVibeAssetLookup
{
    event Action<string>? AssetReplaced;
    TAsset? TryGetAsset<TAsset>(string key) where TAsset : Asset;
    IReadOnlyCollection<string> GetLoadedKeys<TAsset>() where TAsset : Asset;
}
