/*
 * Reads the project config and the asset manifest through an IDataProvider, and drives the typed
 * preloaders that fill a CachedVibeAssetLookup. LoadManifestAsync parses assets/assets.json, or
 * falls back to the legacy layout, and splits the entries into two groups with
 * AssetEntryPhases.Split. It runs the preloaders over the first group, then the optional host
 * callback, then the second group. A single LoadingProgress is shared by every step and is marked
 * complete only if both groups finish without an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.Assets.Preloaders;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

public static class AssetPreloadOrchestrator
{
    /// <summary>
    /// Returns null instead of throwing: the bare catch swallows any failure from reading or
    /// parsing, and Deserialize also yields null for a JSON literal null, so callers must treat
    /// null as "no config".
    /// </summary>
    public static async Task<ProjectConfig?> LoadConfigAsync(IDataProvider provider)
    {
        try
        {
            var json = await provider.LoadTextAsync("assets/config.json");
            return JsonSerializer.Deserialize(json, DemoSerializerContext.Default.ProjectConfig);
        }
        catch
        {
            return null;
        }
    }

    // Loads the manifest (falling back to the legacy layout when it lists no assets) and runs every preloader
    // over it: first over the loader entries, then the optional host hook, then over the remaining entries.
    public static async Task LoadManifestAsync(
        IDataProvider provider,
        IRenderContext ctx,
        CachedVibeAssetLookup lookup,
        LoadingProgress? progress = null,
        Func<Task>? onLoaderAssetsLoaded = null)
    {
        // A fresh LoadingProgress stands in when none is passed, so the progress calls below never
        // need null checks.
        progress ??= new LoadingProgress();

        try
        {
            var bytes = await provider.LoadBytesAsync("assets/assets.json");
            var raw = JsonSerializer.Deserialize(bytes, DemoSerializerContext.Default.AssetManifest);
            // A manifest that is literally JSON null leaves here before BeginReading, so progress
            // is never started or completed.
            if (raw == null)
                return;

            // A missing or empty Assets array means the file uses the legacy layout, so the same bytes are
            // parsed a second time into that shape.
            var entries = raw.Assets is { Length: > 0 } ? raw.Assets : NormalizeLegacy(bytes);
            progress.BeginReading(entries);

            // One preloader per entry type, all sharing the lookup; LoadAllAsync awaits them one
            // at a time in this array order, so within a group textures finish before meshes
            // start.
            var preloaders = new IAssetPreloader[]
            {
                new ManifestAssetPreloader<TextureEntry>(lookup, new TextureAssetLoader()),
                new ManifestAssetPreloader<FontEntry>(lookup, new FontAssetLoader()),
                new ManifestAssetPreloader<SdfFontEntry>(lookup, new SdfFontAssetLoader()),
                new ManifestAssetPreloader<DataEntry>(lookup, new DataAssetLoader()),
                new ManifestAssetPreloader<AudioEntry>(lookup, new AudioAssetLoader()),
                new ManifestAssetPreloader<MeshEntry>(lookup, new SceneAssetLoader()),
                new ManifestAssetPreloader<CutoutRigEntry>(lookup, new CutoutRigAssetLoader())
            };

            // Each preloader sees the first group, and only then the second group, rather than the
            // whole manifest at once.
            var (loaderEntries, restEntries) = AssetEntryPhases.Split(entries);

            await LoadAllAsync(preloaders, loaderEntries, provider, ctx, progress);
            // The callback runs after every preloader has finished the first group and before any
            // second-group load begins.
            if (onLoaderAssetsLoaded != null)
                await onLoaderAssetsLoaded();
            await LoadAllAsync(preloaders, restEntries, provider, ctx, progress);

            // Reached only when both groups loaded without throwing; on any failure IsComplete
            // stays false.
            progress.Phases.Complete(LoadingPhase.Read);
            progress.IsComplete = true;
        }
        catch (Exception ex)
        {
            // A missing file, a parse error or an exception from any loader all end up here,
            // stopping the remaining preloaders.
            Console.WriteLine($"[AssetLoader] Info: Manifest 'assets/assets.json' not loaded: {ex}");
        }
    }

    private static async Task LoadAllAsync(
        IAssetPreloader[] preloaders,
        AssetEntry[] entries,
        IDataProvider provider,
        IRenderContext ctx,
        LoadingProgress progress)
    {
        foreach (var preloader in preloaders)
            await LoadTimedAsync(preloader, entries, provider, ctx, progress);
    }

    private static async Task LoadTimedAsync(
        IAssetPreloader preloader,
        AssetEntry[] entries,
        IDataProvider provider,
        IRenderContext ctx,
        LoadingProgress progress)
    {
        // The timestamp is taken before the await, so the measurement covers the whole
        // asynchronous load, not just its synchronous start.
        var start = Stopwatch.GetTimestamp();
        await preloader.LoadAsync(entries, provider, ctx, progress);

        // Elapsed time is printed only for a ProfilingDataProvider; otherwise the timestamp is
        // simply unused.
        if (provider is ProfilingDataProvider)
            Console.WriteLine($"[Profile] {preloader.GetType().Name} finished in {Stopwatch.GetElapsedTime(start).TotalMilliseconds:F0} ms");
    }

    private static AssetEntry[] NormalizeLegacy(byte[] jsonBytes)
    {
        var legacy = JsonSerializer.Deserialize(jsonBytes, DemoSerializerContext.Default.LegacyAssetManifest);
        if (legacy == null)
            return [];

        // The capacity is the sum of the three legacy lists, which is exactly the number of
        // entries added below.
        var normalized = new System.Collections.Generic.List<AssetEntry>(legacy.Textures.Count + legacy.Fonts.Count + legacy.Data.Count);

        foreach (var texture in legacy.Textures)
        {
            // An empty or missing key falls back to the file name, e.g. path
            // "textures/ui/logo.png" gives key "logo.png"; two files with the same name in
            // different folders therefore get the same key.
            var key = string.IsNullOrEmpty(texture.Key) ? Path.GetFileName(texture.Path) : texture.Key;
            normalized.Add(new TextureEntry
            {
                Key = key,
                Artifacts = [new AssetArtifact("Main", texture.Path)]
            });
        }

        foreach (var font in legacy.Fonts)
        {
            var key = string.IsNullOrEmpty(font.Key) ? Path.GetFileName(font.Path) : font.Key;
            // The legacy font size is carried into FontMetadata, which the font preloader can pass
            // on as the size hint.
            normalized.Add(new FontEntry
            {
                Key = key,
                Artifacts = [new AssetArtifact("Main", font.Path)],
                Metadata = new FontMetadata(font.Size)
            });
        }

        foreach (var data in legacy.Data)
        {
            var key = string.IsNullOrEmpty(data.Key) ? Path.GetFileName(data.Path) : data.Key;
            normalized.Add(new DataEntry
            {
                Key = key,
                Artifacts = [new AssetArtifact("Main", data.Path)]
            });
        }

        // The result keeps legacy grouping order: all textures, then fonts, then data.
        return normalized.ToArray();
    }
}
