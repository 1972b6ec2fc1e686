using System.Text.Json;
using System.Text.Json.Serialization;
using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.Assets.Manifest;
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player;

[JsonSourceGenerationOptions(
    UseStringEnumConverter = true,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingDefault)]

// Core manifest types
[JsonSerializable(typeof(AssetManifest))]
[JsonSerializable(typeof(MeshEntry))]
[JsonSerializable(typeof(SdfFontMetricsDto))]

// Legacy + project config
[JsonSerializable(typeof(LegacyAssetManifest))]
[JsonSerializable(typeof(ProjectConfig))]

// Launcher settings store
[JsonSerializable(typeof(LauncherSettingsStore.Stored))]

// Demo project DTOs
[JsonSerializable(typeof(PatchDto))]
[JsonSerializable(typeof(AnimationTimelineDto))]
[JsonSerializable(typeof(SequencerStateDto))]
[JsonSerializable(typeof(PatternStateDto))]

// Asset refs
[JsonSerializable(typeof(ShaderRef))]
[JsonSerializable(typeof(ShaderOutputRef))]
[JsonSerializable(typeof(SceneAssetRef))]
[JsonSerializable(typeof(SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
[JsonSerializable(typeof(TextureRef))]
[JsonSerializable(typeof(TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
[JsonSerializable(typeof(SdfFontRef))]
[JsonSerializable(typeof(CutoutRigRef))]
internal partial class DemoSerializerContext : JsonSerializerContext { }
