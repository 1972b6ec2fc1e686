namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>A port whose value is one of a fixed set.</summary>
public interface ISelectionProvider
{
    IReadOnlyList<object> Values { get; }
}
