using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>Loads the manifest entries of the kinds it handles.</summary>
public interface IAssetPreloader
{
    Task LoadAsync(AssetEntry[] entries, IDataProvider provider, IRenderContext ctx, LoadingProgress progress);
}
