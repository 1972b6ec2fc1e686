/*
 * Holds one glyph's rectangle, offsets, advance and bearing as a value.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

public readonly record struct SdfGlyphMetrics(int X, int Y, int Width, int Height, int XOffset, int YOffset, float AdvanceWidth, float LeftSideBearing);
