using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;

namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// Source-generated JSON metadata for the Demo.
/// </summary>
[JsonSourceGenerationOptions(UseStringEnumConverter = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
[JsonSerializable(typeof(AssetManifest))]
[JsonSerializable(typeof(MeshEntry))]
[JsonSerializable(typeof(SdfFontMetricsDto))]
[JsonSerializable(typeof(LegacyAssetManifest))]
[JsonSerializable(typeof(ProjectConfig))]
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
internal partial class DemoSerializerContext : JsonSerializerContext;
