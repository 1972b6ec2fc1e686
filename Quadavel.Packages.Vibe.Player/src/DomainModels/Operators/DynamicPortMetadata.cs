/*
 * An immutable record of optional hints for one port: its semantic, display name, description,
 * scalar min/max/step, per-component min/max/step arrays and editor kind, all defaulting to none
 * or null.
 */
using Quadavel.Packages.Vibe.Player.DomainModels.Operators.Attributes;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

public record DynamicPortMetadata(
    PortSemantic Semantic = PortSemantic.None,
    string DisplayName = null,
    string Description = null,
    double? Min = null,
    double? Max = null,
    double? Step = null,
    double?[] ComponentMin = null,
    double?[] ComponentMax = null,
    double?[] ComponentStep = null,
    PortEditorKind Editor = PortEditorKind.None
);
