using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A serialized group node tree.</summary>
public sealed class GroupAsset : Asset
{
    private readonly GroupData _data;

    /// <summary>The project-relative path of the group file.</summary>
    public required string RelativePath { get; init; }

    /// <summary>The node tree.</summary>
    public required GroupData Data { init => _data = value; }

    /// <summary>
    /// The name is the project-relative path, so a group is identified by its file rather than by a
    /// manifest key.
    /// </summary>
    public override string Name => RelativePath;
}
