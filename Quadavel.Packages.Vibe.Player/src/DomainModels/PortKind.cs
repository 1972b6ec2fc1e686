namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>Whether a port carries a value or a trigger.</summary>
public enum PortKind
{
    Value,
    Trigger
}
