/*
 * Polymorphic scene asset references that serialize with a "project" or "runtime" type tag, each
 * exposing the key it binds under, plus a separate cutout rig reference keyed by its item path.
 */
using System.Numerics;
using System.Text.Json.Serialization;
using Quadavel.Common;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

[JsonDerivedType(typeof(ProjectAsset), "project")]
[JsonDerivedType(typeof(RuntimeMesh), "runtime")]
public abstract record SceneAssetRef : IUpstreamOnlyRef
{
	public abstract string BindingKey { get; }

	public virtual string? NodeName => null;

	/// <summary>
	/// Returns the text after the first "::" or null when there is none, so "a/b.glb::Arm" yields
	/// "Arm" and "a/b.glb" yields null.
	/// </summary>
	private static string? SplitNodeName(string itemPath)
	{
		var index = itemPath.IndexOf("::", StringComparison.Ordinal);
		return (index >= 0 ? itemPath[(index + 2)..] : null);
	}

	public sealed record ProjectAsset(string ItemPath) : SceneAssetRef
	{
		public override string BindingKey => ItemPath;

		public override string? NodeName => SceneAssetRef.SplitNodeName(ItemPath);
	}

	public sealed record RuntimeMesh(string MeshId) : SceneAssetRef
	{
		public override string BindingKey => MeshId;
	}
}

public sealed record CutoutRigRef(string ItemPath) : IUpstreamOnlyRef
{
	public string BindingKey => ItemPath;
}
