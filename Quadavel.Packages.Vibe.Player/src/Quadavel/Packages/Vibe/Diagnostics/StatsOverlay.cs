/*
 * Draws a frame-statistics panel into an ImGui draw list: a bar graph of recent frame intervals
 * with reference lines, and a block of text lines below it. Draw first works out a scale from the
 * viewport and display scale and skips the panel when that scale drops below 0.6. It then
 * refreshes the text at most every 250 ms and lays out the backdrop, graph and text relative to a
 * doubled inset. The backdrop height shrinks when the optional finish line is absent.
 */
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using Quadavel.Common.Numerics;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Diagnostics;

internal sealed class StatsOverlay
{
    private FrameStats frames;
	private ImFontPtr? _font;
    private string[] _lines;
    private long _textTimestamp;

    private static readonly TimeSpan TextInterval = TimeSpan.FromMilliseconds(250);

    private const float Width = 272.0f;
    private const float BoardWidth = 256.0f;
    /// <summary>
    /// Sized for BaseLineCount lines; Draw subtracts LineHeight for each missing line, so eight
    /// lines give 218.25 - 16.25 = 202.
    /// </summary>
    private const float BaseHeight = 218.25f;
    private const int BaseLineCount = 9;
    private const float LineHeight = 16.25f;
    private const float GraphHeight = 48.0f;
    private const float FontSize = 13.0f;
    private const uint Backdrop = 0xC8101010u;
    private const uint Rule = 0x60FFFFFFu;
    private const uint Ink = 0xFFF0F0F0u;
    private const uint Cool = 0xFF60D060u;
    private const uint Warm = 0xFF40C8F0u;
    private const uint Hot = 0xFF5050F0u;

    public StatsOverlay(FrameStats frames)
    {
        this.frames = frames;
        _lines = Array.Empty<string>();
    }

    public FrameStats Frames => frames;

    public void Draw(ImDrawListPtr drawList, Vec2 origin, Vec2 size, float displayScale, RenderContextStats render, Vector2 resolution)
    {
        float scale = ScaleFor(size, displayScale);
        if (scale < 0.6f)
            return;

        UpdateText(render, resolution);

        Vec2 inset = new Vec2(8.0f, 8.0f) * scale;
        Vec2 topLeft = origin + inset;
        // Format yields nine lines only when a finish time is present, and eight otherwise.
        float height = BaseHeight - (BaseLineCount - _lines.Length) * LineHeight;
        Vec2 boardSize = new Vec2(BoardWidth, height) * scale;
        drawList.AddRectFilled(topLeft, topLeft + boardSize, Backdrop, 4.0f * scale);

        // The inset is applied a second time so the content sits 8 scaled units inside the
        // backdrop; the text starts 56 units down, which is the 48-unit graph plus an 8-unit gap.
        Vec2 local = topLeft + inset;
        DrawGraph(drawList, local, scale);
        DrawText(drawList, local + new Vec2(0.0f, 56.0f) * scale, scale);
    }

    internal static float ScaleFor(Vec2 size, float displayScale)
    {
        // The panel may take the full width and at most 60% of the height. For a 200 x 300
        // viewport this is min(200/272, 180/218.25) = 0.735.
        float byWidth = MathF.Min(size.X / Width, size.Y * 0.6f / BaseHeight);
        // The wanted scale is the display scale, raised for viewports taller than 1080, then
        // capped by the fit. At 1920 x 1080 with display scale 1, the fit is min(7.06, 2.97), so
        // the result is 1.
        return MathF.Min(MathF.Max(displayScale, size.Y / 1080.0f), byWidth);
    }

    private void DrawGraph(ImDrawListPtr drawList, Vec2 origin, float scale)
    {
        float floor = origin.Y + GraphHeight * scale;
        for (int column = 0; column < frames.Count; column++)
        {
            float intervalMs = frames[column].IntervalMs;
            // Bars are one scaled unit wide, and the last sample ends at offset 240, so the newest
            // frame sits at the right edge.
            float x = origin.X + (240 - frames.Count + column) * scale;
            drawList.AddRectFilled(
                new Vec2(x, floor - GraphHeightOf(intervalMs) * scale),
                new Vec2(x + scale, floor),
                ColorOf(intervalMs),
                0.0f);
        }

        // The horizontal rules mark the 60 fps and 30 fps frame intervals.
        foreach (float targetIntervalMs in new[] { 1000.0f / 60, 1000.0f / 30 })
        {
            float y = floor - GraphHeightOf(targetIntervalMs) * scale;
            drawList.AddLine(new Vec2(origin.X, y), new Vec2(origin.X + 240.0f * scale, y), Rule, 1.0f);
        }
    }

    private void DrawText(ImDrawListPtr drawList, Vec2 origin, float scale)
    {
        ImFontPtr font;
        if (_font is { } cached)
        {
            font = cached;
        }
        else
        {
            // The font is added to the ImGui atlas once, on the first draw, and is cached for
            // every later frame.
            font = ImGui.GetIO().Fonts.AddFontDefaultVector();
            _font = font;
        }

        float y = origin.Y;
        foreach (string line in _lines)
        {
            drawList.AddText(font, FontSize * scale, new Vec2(origin.X, y), Ink, line);
            y += LineHeight * scale;
        }
    }

    private void UpdateText(RenderContextStats render, Vector2 resolution)
    {
        // Empty lines force a format on the first call; after that, text is rebuilt at most every
        // TextInterval.
        if (_lines.Length != 0 && Stopwatch.GetElapsedTime(_textTimestamp) < TextInterval)
            return;

        _textTimestamp = Stopwatch.GetTimestamp();
        _lines = Format(frames.Summarize(), render, resolution);
    }

    /// <summary>
    /// Invariant culture keeps the decimal separator fixed. The line endings are normalized before
    /// splitting, so the embedded newline from FormatFinish becomes its own line.
    /// </summary>
    internal static string[] Format(FrameSummary frames, RenderContextStats render, Vector2 resolution)
        => string.Create(CultureInfo.InvariantCulture,
            $"""
             fps      {frames.Fps,7:F1}   {frames.Average.IntervalMs,6:F2} ms
             p95/max  {frames.Percentile95IntervalMs,7:F1} / {frames.MaxIntervalMs,6:F1} ms
             cpu      {frames.Average.CpuMs,7:F2} ms{FormatFinish(frames.Average.FinishMs)}
             draws    {FormatDraws(render)}
             tris     {render.Triangles,7}
             uniforms {render.UniformUploads,7}
             alloc    {frames.Average.AllocatedBytes / 1024.0f,7:F0} KB   gc {GC.CollectionCount(0)}
             size     {resolution.X,7:F0} x {resolution.Y:F0}
             """).ReplaceLineEndings("\n").Split('\n');

    private static string FormatDraws(RenderContextStats render)
        => string.Create(CultureInfo.InvariantCulture, $"{render.DrawCalls,7} / {render.DrawCalls + render.CulledDraws}");

    private static string FormatFinish(float finishMs)
        => finishMs > 0.0f
            ? string.Create(CultureInfo.InvariantCulture, $"\nfinish   {finishMs,7:F2} ms")
            : "";

    /// <summary>
    /// Height scales linearly up to 50 ms and is clamped at the full graph height, so 16.67 ms
    /// gives 16 units.
    /// </summary>
    private static float GraphHeightOf(float intervalMs) => MathF.Min(intervalMs / 50.0f, 1.0f) * GraphHeight;

    /// <summary>
    /// The thresholds are 10% over each target interval: up to 18.33 ms is Cool, up to 36.67 ms is
    /// Warm, and anything slower is Hot.
    /// </summary>
    private static uint ColorOf(float intervalMs) => intervalMs switch
    {
        <= 1100.0f / 60.0f => Cool,
        <= 1100.0f / 30.0f => Warm,
        _ => Hot,
    };
}
