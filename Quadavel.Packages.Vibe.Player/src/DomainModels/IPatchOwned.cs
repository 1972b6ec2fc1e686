namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>Something that belongs to a patch.</summary>
public interface IPatchOwned
{
    Patch? Owner { get; set; }
}
