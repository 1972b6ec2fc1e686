using Quadavel.Packages.Vibe.Player;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels;
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player;

[JsonSourceGenerationOptions(
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    UseStringEnumConverter = true)]
[JsonSerializable(typeof(AssetManifest))]
[JsonSerializable(typeof(MeshEntry))]
[JsonSerializable(typeof(SdfFontMetricsDto))]
[JsonSerializable(typeof(LegacyAssetManifest))]
[JsonSerializable(typeof(ProjectConfig))]
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]
[JsonSerializable(typeof(PatchDto))]
[JsonSerializable(typeof(AnimationTimelineDto))]
[JsonSerializable(typeof(SequencerStateDto))]
[JsonSerializable(typeof(PatternStateDto))]
[JsonSerializable(typeof(DomainModels.Assets.ShaderRef))]
[JsonSerializable(typeof(DomainModels.Assets.ShaderOutputRef))]
[JsonSerializable(typeof(DomainModels.Assets.SceneAssetRef))]
[JsonSerializable(typeof(DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(DomainModels.Assets.TextureRef))]
[JsonSerializable(typeof(DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(DomainModels.Assets.SdfFontRef))]
[JsonSerializable(typeof(DomainModels.Assets.CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext;
