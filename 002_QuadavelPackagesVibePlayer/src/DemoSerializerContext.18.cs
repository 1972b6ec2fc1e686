#pragma warning disable

namespace Quadavel.Packages.Vibe.Player
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Text.Encodings.Web;
    using global::System.Text.Json;
    using global::System.Text.Json.Nodes;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;

    /// <summary>
    /// Source-generated JSON serializer context for asset manifests, project configuration,
    /// launcher settings, and domain model DTOs.
    /// </summary>
    [JsonSourceGenerationOptions(UseStringEnumConverter = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.AssetManifest))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.MeshEntry))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.SdfFontMetricsDto))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.Manifest.LegacyAssetManifest))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.Assets.ProjectConfig))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.LauncherSettingsStore.Stored))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatchDto))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.AnimationTimelineDto))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.SequencerStateDto))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.PatternStateDto))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderRef))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.ShaderOutputRef))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SceneAssetRef.ProjectAsset), TypeInfoPropertyName = "SceneAssetProjectAsset")]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.TextureRef.ProjectAsset), TypeInfoPropertyName = "TextureProjectAsset")]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.SdfFontRef))]
    [JsonSerializable(typeof(global::Quadavel.Packages.Vibe.Player.DomainModels.Assets.CutoutRigRef))]
    internal partial class DemoSerializerContext : JsonSerializerContext
    {
    }
}
