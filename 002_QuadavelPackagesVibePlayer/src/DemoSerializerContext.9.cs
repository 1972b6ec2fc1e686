using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player;

[JsonSourceGenerationOptions(
    UseStringEnumConverter = true,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
)]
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
[JsonSerializable(typeof(ShaderRef))]
[JsonSerializable(typeof(ShaderOutputRef))]
[JsonSerializable(typeof(SceneAssetRef))]
[JsonSerializable(typeof(SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(TextureRef))]
[JsonSerializable(typeof(TextureRef.ProjectAsset),    TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(SdfFontRef))]
[JsonSerializable(typeof(CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext;
