using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A serialized camera.</summary>
public sealed class CameraAsset : Asset
{
    private readonly CameraData _data;

    /// <summary>The project-relative path of the camera file.</summary>
    public required string RelativePath { get; init; }

    /// <summary>The camera settings.</summary>
    public required CameraData Data { init => _data = value; }

    /// <summary>
    /// The name is the project-relative path, so a camera is identified by its file rather than by
    /// a manifest key.
    /// </summary>
    public override string Name => RelativePath;
}
