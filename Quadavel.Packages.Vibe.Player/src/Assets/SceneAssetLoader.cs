/*
 * Turns a list of imported artifacts into one loaded scene asset by checking roles in a fixed
 * order. Any "Main" artifact sends the whole load to the shared texture loader. Otherwise camera,
 * light and group artifacts are tried in turn, and a mesh artifact is the fallback. Every
 * non-texture path reads the artifact's bytes from the context's data provider, deserializes them
 * from a memory stream and wraps the result with the key as its relative path. Unloading releases
 * only textures, through the same texture loader instance that created them.
 */
using System.IO;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Format-aware loader for scene nodes and their assets. Dispatches on the artifact
/// <c>Role</c>: <c>Main</c> → texture; the component roles → deserialize the matching
/// binary artifact.
/// </summary>
public sealed class SceneAssetLoader : IVibeAssetLoader
{
    /// <summary>
    /// One instance serves both LoadAsync and Unload, so texture loads and unloads go through the
    /// same loader.
    /// </summary>
    private readonly TextureAssetLoader _textures = new();

    public async Task<Asset> LoadAsync(
        string key,
        IReadOnlyList<AssetArtifact> artifacts,
        LoadingContext context,
        float sizeHint = 16f)
    {
        // This check runs first, so a list holding both "Main" and a component role loads as a
        // texture and the component artifacts are ignored.
        if (artifacts.Any(a => a.Role == "Main"))
        {
            return await _textures.LoadAsync(key, artifacts, context, sizeHint);
        }

        // Only the first artifact with a given role is used; any later duplicates are ignored.
        if (artifacts.FirstOrDefault(a => a.Role == "Camera.VibeCamera") is { } cameraArtifact)
        {
            return await LoadCameraAsync(key, cameraArtifact, context);
        }

        if (artifacts.FirstOrDefault(a => a.Role == "Light.VibeLight") is { } lightArtifact)
        {
            return await LoadLightAsync(key, lightArtifact, context);
        }

        if (artifacts.FirstOrDefault(a => a.Role == "Group.VibeGroup") is { } groupArtifact)
        {
            return await LoadGroupAsync(key, groupArtifact, context);
        }

        // Mesh is the last resort. With none of the recognized roles present, the load throws
        // instead of returning an empty asset.
        AssetArtifact artifact = artifacts.FirstOrDefault(a => a.Role == "Mesh.VibeMesh")
            ?? throw new InvalidOperationException(
                $"Mesh asset '{key}' has no 'Mesh.VibeMesh', 'Camera.VibeCamera', " +
                "or 'Light.VibeLight' artifact. Re-import the asset to generate the baked binary.");

        byte[] bytes = await context.DataProvider.LoadBytesAsync(artifact.Path);
        using var stream = new MemoryStream(bytes);
        MeshData data = VibeMeshSerializer.Read(stream);
        return new MeshAsset { RelativePath = key, Data = data };
    }

    /// <inheritdoc />
    public void Unload(Asset asset, LoadingContext context)
    {
        // Any asset type other than a texture is passed over, so Unload does nothing for it.
        if (asset is TextureAsset)
        {
            _textures.Unload(asset, context);
        }
        // Mesh/camera/light CPU data has no GPU resource; reclaimed by GC once dropped from cache.
    }

    /// <summary>
    /// All four deserializing paths share one shape: load the bytes, wrap them in a disposable
    /// stream, read them with the role's serializer, then build the matching asset type.
    /// </summary>
    private static async Task<Asset> LoadCameraAsync(string key, AssetArtifact artifact, LoadingContext context)
    {
        byte[] bytes = await context.DataProvider.LoadBytesAsync(artifact.Path);
        using var stream = new MemoryStream(bytes);
        CameraData data = VibeCameraSerializer.Read(stream);
        return new CameraAsset { RelativePath = key, Data = data };
    }

    private static async Task<Asset> LoadLightAsync(string key, AssetArtifact artifact, LoadingContext context)
    {
        byte[] bytes = await context.DataProvider.LoadBytesAsync(artifact.Path);
        using var stream = new MemoryStream(bytes);
        LightData data = VibeLightSerializer.Read(stream);
        return new LightAsset { RelativePath = key, Data = data };
    }

    private static async Task<Asset> LoadGroupAsync(string key, AssetArtifact artifact, LoadingContext context)
    {
        byte[] bytes = await context.DataProvider.LoadBytesAsync(artifact.Path);
        using var stream = new MemoryStream(bytes);
        GroupData data = VibeGroupSerializer.Read(stream);
        return new GroupAsset { RelativePath = key, Data = data };
    }
}
