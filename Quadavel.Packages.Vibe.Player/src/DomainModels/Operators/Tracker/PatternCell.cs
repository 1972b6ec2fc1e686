namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>One authored row: the value at its row's step, and how to reach it.</summary>
public readonly record struct PatternCell(float Value, CellInterpolation Interpolation)
{
	/// <summary>
	/// Any non-zero value counts as on, negatives included. NaN also counts as on, since NaN != 0.
	/// </summary>
	public bool IsOn => Value != 0;
}
