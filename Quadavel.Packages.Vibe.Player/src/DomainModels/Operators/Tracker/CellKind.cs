namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>What a pattern column's cells carry.</summary>
public enum CellKind
{
    Numeric,
    Bool,
    Trigger
}
