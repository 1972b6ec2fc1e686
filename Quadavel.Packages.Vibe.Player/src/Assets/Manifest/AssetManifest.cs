namespace Quadavel.Packages.Vibe.Player.Assets.Manifest;

/// <summary>
/// One bundle of assets, listed as manifest entries that the player
/// preloads.
/// </summary>
public sealed record AssetManifest(AssetEntry[] Assets);
