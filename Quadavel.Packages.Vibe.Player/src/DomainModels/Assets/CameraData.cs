using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

/// <summary>
/// Scene node data for a camera: field of view and near/far clip planes.
/// </summary>
public sealed class CameraData : SceneNodeData
{
    private readonly float _fov;
    private readonly float _near;
    private readonly float _far;

    /// <summary>
    /// All three values are required at construction and cannot change afterwards.
    /// </summary>
    public required float Fov { init => _fov = value; }

    public required float Near { init => _near = value; }

    public required float Far { init => _far = value; }
}
