namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>An entity whose state is restored from the patch's JSON.</summary>
public interface IPersistableState
{
    object State { set; }
}
