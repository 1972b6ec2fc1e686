using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player;

// -- Source-generated JSON: metadata specified so the compiler can do compile-time serialization and trim the output executable. ---------------------------------

/// <summary>
/// Source-generated JSON context for the asset manifests (current and legacy
/// schema), the project config, the launcher settings and the domain DTOs and
/// asset refs. Null values are left out on write; enums are written as strings.
/// </summary>
[JsonSourceGenerationOptions(DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                             UseStringEnumConverter = true)]
[JsonSerializable(typeof(Assets.Manifest.AssetManifest))]
[JsonSerializable(typeof(Assets.Manifest.MeshEntry))]
[JsonSerializable(typeof(Assets.SdfFontMetricsDto))]
[JsonSerializable(typeof(Assets.Manifest.LegacyAssetManifest))]
[JsonSerializable(typeof(Assets.ProjectConfig))]
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]
[JsonSerializable(typeof(DomainModels.PatchDto))]
[JsonSerializable(typeof(DomainModels.AnimationTimelineDto))]
[JsonSerializable(typeof(DomainModels.SequencerStateDto))]
[JsonSerializable(typeof(DomainModels.PatternStateDto))]
[JsonSerializable(typeof(DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(typeof(DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(DomainModels.Assets.TextureRef))]
[JsonSerializable(typeof(DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(DomainModels.Assets.CutoutRigRef))]
partial class DemoSerializerContext : JsonSerializerContext
{
}
