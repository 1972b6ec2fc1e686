namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>How a cell's value is reached from the one before.</summary>
public enum CellInterpolation
{
    Step,
    Linear
}
