/*
 * Declares a System.Text.Json source-generated serializer context for the player's asset
 * manifests, font metrics, project config, stored launcher settings, patch, timeline, sequencer
 * and pattern state, and asset reference types. The source generator fills in the other half of
 * this partial class with metadata for each type listed below. Callers pass this context, or one
 * of its generated type-info properties, to JsonSerializer so serialization does not rely on
 * runtime reflection. This context gives no metadata for a type that is not listed, so any newly
 * serialized type must be added as another attribute here.
 */
namespace Quadavel.Packages.Vibe.Player
{
    using global::Quadavel.Packages.Vibe.Player.Assets;
    using global::Quadavel.Packages.Vibe.Player.Assets.Manifest;
    using global::Quadavel.Packages.Vibe.Player.DomainModels;
    using global::Quadavel.Packages.Vibe.Player.DomainModels.Assets;
    using global::System.Text.Json.Serialization;

    // These options apply to every listed type. Null-valued properties are left out when writing.
    // Enums are written and read as their member names, so renaming an enum member changes the
    // JSON and breaks reading JSON written with the old name. SceneAssetRef and TextureRef each
    // contain a nested type named ProjectAsset, and without the distinct TypeInfoPropertyName
    // values below the generator would emit two properties with the same name.
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetManifest))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.LauncherSettingsStore.Stored))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.AnimationTimelineDto))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerStateDto))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
    internal partial class DemoSerializerContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
