namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>An entity that holds patches of its own.</summary>
public interface INestedPatchProvider
{
    IEnumerable<Patch> NestedPatches { get; }
}
