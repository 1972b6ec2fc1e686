using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A serialized light.</summary>
public sealed class LightAsset : Asset
{
    private readonly LightData _data;

    /// <summary>The project-relative path of the light file.</summary>
    public required string RelativePath { get; init; }

    /// <summary>The light settings.</summary>
    public required LightData Data { init => _data = value; }

    /// <summary>
    /// The name is the project-relative path, so a light is identified by its file rather than by a
    /// manifest key.
    /// </summary>
    public override string Name => RelativePath;
}
