/*
 * Describes one glyph entry as read from JSON: its codepoint, integer rectangle and offsets, and
 * float advance and bearing.
 */
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>
/// Each property binds to the camelCase JSON key named in its attribute.
/// </summary>
public sealed record SdfGlyphEntryDto(
  [property: JsonPropertyName("codepoint")]int Codepoint,
  [property: JsonPropertyName("x")]int X,
  [property: JsonPropertyName("y")]int Y,
  [property: JsonPropertyName("width")]int Width,
  [property: JsonPropertyName("height")]int Height,
  [property: JsonPropertyName("xOffset")]int XOffset,
  [property: JsonPropertyName("yOffset")]int YOffset,
  [property: JsonPropertyName("advanceWidth")]float AdvanceWidth,
  [property: JsonPropertyName("leftSideBearing")]float LeftSideBearing);
