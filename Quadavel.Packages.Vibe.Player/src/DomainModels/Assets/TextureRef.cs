/*
 * Texture reference that is either a project asset or a runtime texture. The binding key is the
 * item path for assets and the texture id for runtime textures.
 */
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

/// <summary>
/// System.Text.Json writes and reads the "project" or "runtime" discriminator to choose the
/// subtype.
/// </summary>
[JsonDerivedType(typeof(TextureRef.ProjectAsset), "project")]
[JsonDerivedType(typeof(TextureRef.RuntimeTexture), "runtime")]
public abstract record TextureRef : IUpstreamOnlyRef
{
  public abstract string BindingKey { get; }

  public static TextureRef FromRuntime(string textureId)
    => new RuntimeTexture(textureId);

  public sealed record ProjectAsset(
    string ItemPath,
    string FileName) : TextureRef
  {
    public override string BindingKey => ItemPath;
  }

  public sealed record RuntimeTexture(string TextureId) : TextureRef
  {
    public override string BindingKey => TextureId;
  }
}
