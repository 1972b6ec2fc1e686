namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Base class for every catalogued asset. Concrete types carry the parsed payload.
/// </summary>
public abstract class Asset
{
    /// <summary>
    /// The base class stores no name, so each concrete asset must supply one.
    /// </summary>
    public abstract string Name { get; }
}
