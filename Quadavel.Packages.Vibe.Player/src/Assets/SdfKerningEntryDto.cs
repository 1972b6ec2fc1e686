/*
 * Describes one JSON kerning entry: a left and right pair with a float advance.
 */
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.Assets;

public sealed record SdfKerningEntryDto(
  [property: JsonPropertyName("left")]int Left,
  [property: JsonPropertyName("right")]int Right,
  [property: JsonPropertyName("advance")]float Advance);
