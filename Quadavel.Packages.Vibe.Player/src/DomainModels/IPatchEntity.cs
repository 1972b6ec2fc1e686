namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>An entity a patch holds, such as an operator.</summary>
public interface IPatchEntity : IPatchOwned;
