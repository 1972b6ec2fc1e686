namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>The tracker: holds the patterns restored from the patch.</summary>
public sealed class PatternOperator : Operator
{
    public List<Pattern> Patterns { get; } = [];
}
