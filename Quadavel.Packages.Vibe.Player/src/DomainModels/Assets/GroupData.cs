/*
 * A scene node with only the inherited transform, parent name and clips.
 */
using System.Numerics;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public sealed class GroupData : SceneNodeData;
