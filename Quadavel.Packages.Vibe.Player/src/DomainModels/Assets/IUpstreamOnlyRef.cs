namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

/// <summary>
/// A reference that only flows downstream from the operator that made it; a port holding one is
/// reset when its last link goes.
/// </summary>
public interface IUpstreamOnlyRef;
