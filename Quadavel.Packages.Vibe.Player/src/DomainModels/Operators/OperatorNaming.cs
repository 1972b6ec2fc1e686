using System;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.Extensions;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

public static class OperatorNaming
{
    /// <summary>
    /// The default user-facing title for a runtime operator type.
    /// </summary>
    public static string GetDefaultDisplayName(Type runtimeType)
    {
        return ToDisplayName(runtimeType);
    }

    /// <summary>
    /// Converts an operator's CLR type name into the user-facing version by stripping a trailing
    /// "Operator" suffix and splitting the remaining PascalCase into words, e.g.
    /// MomentaryFromRisingEdgeOperator -> "Momentary From Rising Edge".
    /// </summary>
    public static string ToDisplayName(Type runtimeType)
    {
        // A generic type's Name carries an arity suffix such as "`1", so it never ends in
        // "Operator" and is not stripped.
        var typeName = runtimeType.Name;
        // The match is ordinal, so only an exact, case-sensitive "Operator" suffix is removed.
        if (typeName.EndsWith("Operator", System.StringComparison.Ordinal))
            typeName = typeName[..^"Operator".Length];
        return typeName.ToDisplayName();
    }
}
