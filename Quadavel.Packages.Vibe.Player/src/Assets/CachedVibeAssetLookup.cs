using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// In-memory bucket of loaded <see cref="Asset"/> instances. The runtime preloader
/// orchestrator populates this from a project's manifest and registers an <see cref="IVibeAssetLoader"/>
/// per key so <see cref="UnloadAll"/> can hand each asset back to the loader that produced it.
/// </summary>
/// <remarks>
/// <para>
/// Asset keys are user-facing strings; <see cref="TryGetAsset{T}"/> uses a type-checked cast against
/// a key-only lookup.
/// </para>
/// </remarks>
public sealed class CachedVibeAssetLookup : IVibeAssetLookup
{
    private readonly ConcurrentDictionary<string, Asset> _assets = new();
    private readonly ConcurrentDictionary<string, IVibeAssetLoader> _loaderByKey = new();

    public event Action<string>? AssetReplaced
    {
        add { }
        remove { }
    }

    /// <summary>
    /// Adding a key again replaces both the asset and its loader; the earlier asset is not unloaded
    /// here.
    /// </summary>
    public void Add(string key, Asset asset, IVibeAssetLoader loader)
    {
        _assets[key] = asset;
        _loaderByKey[key] = loader;
    }

    /// <summary>
    /// Returns null both for a missing key and for an asset of a different type.
    /// </summary>
    public TAsset? TryGetAsset<TAsset>(string key) where TAsset : Asset =>
        _assets.TryGetValue(key, out var asset) ? asset as TAsset : null;

    public IReadOnlyCollection<string> GetLoadedKeys<TAsset>() where TAsset : Asset =>
        _assets.Where(kv => kv.Value is TAsset).Select(kv => kv.Key).ToArray();

    /// <summary>
    /// Each asset goes back to the loader registered with it before both maps are cleared; if a
    /// loader throws, the loop stops and the maps are left as they were.
    /// </summary>
    public void UnloadAll(LoadingContext context)
    {
        foreach (var (key, asset) in _assets)
            if (_loaderByKey.TryGetValue(key, out var loader))
                loader.Unload(asset, context);
        _assets.Clear();
        _loaderByKey.Clear();
    }
}
