using System;
using System.Linq;
using System.Threading.Tasks;
using Quadavel.Common;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets.Preloaders;

/// <summary>
/// Per-entry preloader pass that dispatches to an
/// <see cref="IVibeAssetLoader"/> and registers each produced
/// <see cref="Asset"/> under <see cref="AssetEntry.Key"/>.
/// Generic <c>TEntry</c> names the manifest entry type this preloader
/// consumes; everything before dispatch (bounded-parallel pipeline,
/// progress reporting, exception isolation) lives here.
/// </summary>
public sealed class ManifestAssetPreloader<TEntry> : IAssetPreloader
    where TEntry : AssetEntry
{
    public ManifestAssetPreloader(
        CachedVibeAssetLookup lookup,
        IVibeAssetLoader      loader)
    {
        _lookup = lookup;
        _loader = loader;
    }

    public async Task LoadAsync(
        AssetEntry[]    entries,
        IDataProvider   provider,
        IRenderContext  ctx,
        LoadingProgress progress)
    {
        // Keeps only this preloader's entry type. When there are none, no loading context is
        // created.
        TEntry[] owned = [.. entries.OfType<TEntry>()];
        if (owned.Length == 0) return;

        var loadingContext = new LoadingContext(ctx, provider);
        // Loads run through ForEachAsync, with 6 passed as the concurrency bound.
        await owned.ForEachAsync(entry => LoadOneAsync(entry, loadingContext, progress), 6);
    }

    private async Task LoadOneAsync(TEntry entry, LoadingContext context, LoadingProgress progress)
    {
        // A failure is logged and swallowed so the other entries keep loading. The failed asset is
        // never registered, and no progress is reported for it.
        try
        {
            // Fonts use the size from their metadata. Other entries pass 16, the same value as
            // FontMetadata's default.
            float desiredFontPointSize = entry is FontEntry fontEntry
                ? (float)fontEntry.Metadata.Size
                : 16f;
            var asset = await _loader.LoadAsync(entry.Key, entry.Artifacts, context, desiredFontPointSize);
            _lookup.Add(entry.Key, asset, _loader);
            progress.AssetRead(entry);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[{typeof(TEntry).Name}Preloader] Failed to load '{entry.Key}': {ex.Message}");
        }
    }

    private readonly CachedVibeAssetLookup _lookup;
    private readonly IVibeAssetLoader      _loader;
}
