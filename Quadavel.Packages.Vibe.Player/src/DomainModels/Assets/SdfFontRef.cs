/*
 * Font reference whose binding key is simply its item path.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public sealed record SdfFontRef(string ItemPath) : IUpstreamOnlyRef
{
  public string BindingKey => ItemPath;
}
