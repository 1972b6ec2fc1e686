namespace Quadavel.Packages.Vibe.Player.DomainModels.Systems;

/// <summary>A system a patch runs once per frame.</summary>
public interface ISystem : IPatchOwned
{
    void Execute();
}
