/*
 * Wraps loaded mesh data as an asset named by its relative path; the data can be set only at
 * initialization.
 */
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;

namespace Quadavel.Packages.Vibe.Player.Assets;

public sealed class MeshAsset : Asset
{
    private readonly MeshData _data;

    public required string RelativePath { get; init; }

    public required MeshData Data { init => _data = value; }

    public override string Name => RelativePath;
}
