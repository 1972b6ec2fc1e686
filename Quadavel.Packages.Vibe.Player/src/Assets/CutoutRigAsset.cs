using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A loaded 2D cutout rig: its serialized data plus the page textures its attachments draw with.</summary>
public sealed class CutoutRigAsset : Asset
{
    private readonly CutoutRigData _data;

    /// <summary>Manifest key this rig is registered under.</summary>
    public required string Key { get; init; }

    /// <summary>The parsed .vibe-rig data this asset owns.</summary>
    public required CutoutRigData Data { init => _data = value; }

    /// <summary>One texture key per attachment (its image's page texture); null where that image was not shipped.</summary>
    public required string[] AttachmentTextures { get; init; }

    public override string Name => Key;
}

/// <summary>
/// Loader for compiled 2D cutout rigs (.vibe-rig, role Rig.CutoutRig). Parses the rig, uploads the page
/// images it references (role Rig.Image) as textures keyed <c>{rigKey}::{imageName}</c>, and builds the
/// attachment texture keys from that.
/// </summary>
public sealed class CutoutRigAssetLoader : IVibeAssetLoader
{
    /// <summary>
    /// Only the Rig.CutoutRig artifact is required; attachments whose page image was not shipped
    /// end up with a null texture key.
    /// </summary>
    public async Task<Asset> LoadAsync(string key, IReadOnlyList<AssetArtifact> artifacts, LoadingContext context, float sizeHint = 16)
    {
        var rigArtifact = artifacts.FirstOrDefault(a => a.Role == "Rig.CutoutRig")
            ?? throw new InvalidOperationException($"Rig asset '{key}' has no 'Rig.CutoutRig' artifact. Re-import the asset.");

        var bytes = await context.DataProvider.LoadBytesAsync(rigArtifact.Path);

        using var stream = new MemoryStream(bytes);
        var data = CutoutRigSerializer.Read(stream);

        // Images are uploaded after parsing because the attachment list decides which pages are
        // needed.
        var textures = await UploadImagesAsync(key, data, rigArtifact.Path, artifacts, context);
        return new CutoutRigAsset
        {
            Key = key,
            Data = data,
            AttachmentTextures = data.Attachments.Select(a => textures.GetValueOrDefault(a.ImageName)).ToArray()
        };
    }

    public void Unload(Asset asset, LoadingContext context)
    {
        // Several attachments can share one page texture, so Distinct deletes each key once, and
        // OfType skips the null entries.
        if (asset is CutoutRigAsset rig)
            rig.AttachmentTextures.OfType<string>().Distinct().Apply(context.RenderContext.DeleteTexture);
    }

    /// <summary>The data-provider path of a rig's page image, derived from the rig artifact so it lives wherever the rig is stored.</summary>
    public static string ImagePath(string rigArtifactPath, string imageName)
    {
        // Example: rig path "assets/hero/hero.vibe-rig" with image "body" gives
        // "assets/hero/images/body.png"; a path without a slash gives "images/body.png".
        var slash = rigArtifactPath.LastIndexOf('/');
        return (slash < 0 ? "" : rigArtifactPath[..(slash + 1)]) + "images/" + imageName + ".png";
    }

    /// <summary>Uploads the rig's page textures (only those whose artifact was actually shipped) and maps image name to texture key.</summary>
    private static async Task<Dictionary<string, string>> UploadImagesAsync(
        string key, CutoutRigData data, string rigArtifactPath, IReadOnlyList<AssetArtifact> artifacts, LoadingContext context)
    {
        // A shipped image is found only when its path equals ImagePath exactly, since this is a
        // plain string set.
        var imagePaths = artifacts.Where(a => a.Role == "Rig.Image").Select(a => a.Path).ToHashSet();
        var textures = new Dictionary<string, string>();

        // Distinct uploads each page once even when many attachments draw from it.
        foreach (var imageName in data.Attachments.Select(a => a.ImageName).Distinct())
        {
            var path = ImagePath(rigArtifactPath, imageName);
            if (!imagePaths.Contains(path))
                continue;

            // The rig-key prefix keeps same-named pages of two rigs from colliding in the render
            // context.
            var textureKey = key + "::" + imageName;
            await UploadImageAsync(textureKey, path, context);
            textures[imageName] = textureKey;
        }

        return textures;
    }

    /// <summary>Uploads one page image as a texture, flipped vertically.</summary>
    private static async Task UploadImageAsync(string textureKey, string path, LoadingContext context)
    {
        var image = StbImageSharp.ImageResult.FromMemory(await context.DataProvider.LoadBytesAsync(path), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
        // Uses the same flip as TextureAssetLoader, so rig pages have the same orientation as
        // ordinary textures.
        var data = TextureAssetLoader.FlipVertically(image.Data, image.Width, image.Height);
        context.RenderContext.UploadTexture(textureKey, data, image.Width, image.Height, null);
    }
}
