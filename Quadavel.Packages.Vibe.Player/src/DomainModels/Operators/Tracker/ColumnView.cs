using System.Text.Json;
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Tracker;

/// <summary>Per-column display options: width and an optional tint (0xAARRGGBB).</summary>
public readonly record struct ColumnView(float Width = 80f, uint? TintArgb = null);
