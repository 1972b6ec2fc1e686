namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;

/// <summary>How an editor shows a port.</summary>
public enum PortEditorKind
{
    None
}
