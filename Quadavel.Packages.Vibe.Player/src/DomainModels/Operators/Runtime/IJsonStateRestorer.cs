using System.Text.Json;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Runtime;

/// <summary>An operator that restores its state from JSON with the help of the composition.</summary>
public interface IJsonStateRestorer
{
    void RestoreState(JsonElement state, Composition composition);
}
