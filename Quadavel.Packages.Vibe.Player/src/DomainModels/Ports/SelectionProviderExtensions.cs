using System;
using System.Linq;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public static class SelectionProviderExtensions
{
    /// <summary>
    /// Checks whether the provider offers the given value. Enum values are compared by their names.
    /// </summary>
    public static bool ContainsValue(this ISelectionProvider provider, object value)
    {
        if (value is not Enum enumValue)
            return provider.Values.Contains(value);

        // Compared by name, so a member of another enum type with the same name also matches.
        return provider.Values.Any(v => v is Enum candidate && candidate.ToString() == enumValue.ToString());
    }
}
