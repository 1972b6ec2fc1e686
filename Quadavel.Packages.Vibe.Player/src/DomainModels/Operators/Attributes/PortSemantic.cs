namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;

/// <summary>What a port's value means, beyond its type.</summary>
public enum PortSemantic
{
    None,
    Color,
    Texture
}
