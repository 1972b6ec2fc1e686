/*
 * Defines the JSON shapes for a patch with its operators, links and system names, and for keyframe
 * and discrete animation timelines, sequencer lanes and clips, and tracker patterns. Most
 * collections and strings have initializers, so a field missing from the JSON keeps that default
 * instead of null. AnimationTimelineDto.DiscreteClips and the SequencerClipDto strings have no
 * initializer and stay null when absent. SequencerStateDto nests whole PatchDto objects in its
 * Definitions map.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels;

using System.Text.Json.Serialization;

using Services;

/// <summary>
/// Serialization model for an individual patch.
/// </summary>
public class PatchDto
{
	public Guid? Id { get; set; }
	public string Name { get; set; } = string.Empty;
	public string? Description { get; set; }
	public List<OperatorDto> Operators { get; set; } = [];
	public List<LinkDto> Links { get; set; } = [];
	public List<string> Systems { get; set; } = [];
}

/// <summary>
/// The four tangent components are left out of the JSON when they are 0, and on reading a missing
/// tangent comes back as 0. A keyframe with flat tangents is therefore stored as only Time, Value
/// and Kind.
/// </summary>
public record KeyframeDto(
	float Time,
	float Value,
	string Kind,
	[property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
	float TangentInX,
	[property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
	float TangentInY,
	[property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
	float TangentOutX,
	[property: JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
	float TangentOutY);

public class AnimationClipDto
{
	/// <summary>
	/// PortId is nullable, so a clip can be serialized without it and still carry OperatorId and
	/// PortName.
	/// </summary>
	public Guid? PortId { get; set; }

	public string OperatorId { get; set; } = string.Empty;
	public string PortName { get; set; } = string.Empty;
	public int Component { get; set; }
	public List<KeyframeDto> Keyframes { get; set; } = [];
}

public record DiscreteKeyDto(float Time, string ValueJson);

public class DiscreteClipDto
{
	public Guid? PortId { get; set; }

	public string OperatorId { get; set; } = string.Empty;
	public string PortName { get; set; } = string.Empty;
	public List<DiscreteKeyDto> Keys { get; set; } = [];
}

public class AnimationTimelineDto
{
	/// <summary>
	/// The repeat mode is kept as plain text, and a missing value reads back as "Off". A missing
	/// Duration defaults to 20.
	/// </summary>
	public string RepeatMode { get; set; } = "Off";
	public float Duration { get; set; } = 20;
	public List<AnimationClipDto> Clips { get; set; } = [];
	public List<DiscreteClipDto> DiscreteClips { get; set; }
}

public class SequencerClipDto
{
	public Guid Id { get; set; }
	public string DisplayName { get; set; }
	public float StartTime { get; set; }
	public float Duration { get; set; }
	public float SourceOffset { get; set; }
	public string DefinitionId { get; set; }
	/// <summary>
	/// Opacity defaults to 1 when the JSON omits it, while the other numeric fields default to 0.
	/// </summary>
	public float Opacity { get; set; } = 1;
	/// <summary>
	/// Parameter values stay as raw JsonElement values, so each one is decoded only when it is
	/// used.
	/// </summary>
	public Dictionary<string, System.Text.Json.JsonElement> Parameters { get; set; } = [];
}

public class SequencerLaneDto
{
	public Guid Id { get; set; }
	public string Name { get; set; } = "Lane";
	/// <summary>
	/// Defaults to -1 rather than 0 when no colour index is stored.
	/// </summary>
	public int ColorIndex { get; set; } = -1;
	public List<SequencerClipDto> Clips { get; set; } = [];
}

public class SequencerStateDto
{
	public List<SequencerLaneDto> Lanes { get; set; } = [];
	public float Duration { get; set; } = 20;
	public Dictionary<string, PatchDto> Definitions { get; set; } = [];
}


// ── Vibe tracker ──────────────────────────────────────────────────────────────

public record PatternCellDto(int Row, float Value, string Interpolation);

public class PatternColumnDto
{
	public Guid? PortId { get; set; }
	public string OperatorId { get; set; } = string.Empty;
	public string PortName { get; set; } = string.Empty;
	public int Component { get; set; }
	public string Kind { get; set; } = string.Empty;
	public bool Muted { get; set; }
	public bool Soloed { get; set; }
	public List<PatternCellDto> Cells { get; set; } = [];
}

public class PatternDto
{
	public string Name { get; set; } = string.Empty;
	/// <summary>
	/// RowCount and RowsPerBeat default to 0 when absent. BpmOverride is nullable, so a missing
	/// value stays distinct from 0.
	/// </summary>
	public int RowCount { get; set; }
	public int RowsPerBeat { get; set; }
	public double? BpmOverride { get; set; }
	public List<PatternColumnDto> Columns { get; set; } = [];
}

public class PatternStateDto
{
	public List<PatternDto> Patterns { get; set; } = [];
}
