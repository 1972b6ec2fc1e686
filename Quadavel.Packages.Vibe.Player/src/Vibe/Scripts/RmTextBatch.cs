/*
 * Converts an SDF font asset into glyph and kerning lookups with metrics (RmFont), and builds NDC
 * triangle lists of glyph and solid quads (RmTextBatch). RmTextStyle carries per-draw colour and
 * outline parameters. Text places each character with Glyph and then moves the pen by
 * RmFont.Advance, which includes kerning against the following character. Width and Height must be
 * set to nonzero values before any vertex is added, because Vert divides by them.
 */
using System.Numerics;
using Quadavel.Packages.Vibe.Player.Assets;

namespace Vibe.Scripts;

/// <summary>
/// SDF font with full kerning, indexed by code point.
/// </summary>
public sealed class RmFont
{
    public string TextureKey { get; private init; } = "";
    public int TexW { get; private init; }
    public int TexH { get; private init; }
    public float Em { get; private init; } = 64f;
    public float CapHeight { get; private set; }

    private readonly Dictionary<int, Glyph> _glyphs = new();
    /// <summary>
    /// Kerning is keyed by (left &lt;&lt; 16) | right, so the pair 'A','V' is stored at 0x00410056.
    /// </summary>
    private readonly Dictionary<int, float> _kern = new();

    public readonly record struct Glyph(int X, int Y, int W, int H, int XOff, int YOff, float Advance);

    /// <summary>R8 atlas: distance field in the red channel.</summary>
    public Vector4 ChannelMask => new(1, 0, 0, 0);

    public static RmFont From(SdfFontAsset asset)
    {
        var f = new RmFont
        {
            TextureKey = asset.RelativePath, TexW = asset.AtlasWidth, TexH = asset.AtlasHeight,
            Em = asset.ReferenceEmSize,
        };
        foreach (var (cp, g) in asset.Glyphs)
            f._glyphs[cp] = new Glyph(g.X, g.Y, g.Width, g.Height, g.XOffset, g.YOffset, g.AdvanceWidth);
        // Packs each asset kerning pair into the same key form that Advance looks up.
        foreach (var ((l, r), k) in asset.Kerning) f._kern[(l << 16) | r] = k;
        // cap height from 'H' when present, else a typical factor
        f.CapHeight = f._glyphs.TryGetValue('H', out var h) ? -(h.YOff + asset.Padding) : f.Em * 0.7f;
        return f;
    }

    public bool TryGet(char c, out Glyph g) => _glyphs.TryGetValue(c, out g);

    public float Advance(char c, char next, float size)
    {
        float s = size / Em;
        // A missing glyph advances half an em. Kerning is added in em units before scaling, so at
        // size 32 with Em 64, an advance of 40 becomes 20.
        float adv = _glyphs.TryGetValue(c, out var g) ? g.Advance : Em * 0.5f;
        if (next != 0 && _kern.TryGetValue((c << 16) | next, out var k)) adv += k;
        return adv * s;
    }

    public float Measure(string text, float size, float tracking = 0f)
    {
        float w = 0;
        for (int i = 0; i < text.Length; i++)
            w += Advance(text[i], i + 1 < text.Length ? text[i + 1] : '\0', size) + (i + 1 < text.Length ? tracking * size : 0);
        return w;
    }
}

public struct RmTextStyle
{
    public Vector4 Color, Color2, Outline, GlowColor;
    public Vector2 Grad;
    public float OutlineW, Soft, Glow, Mode;

    public static RmTextStyle Solid(Vector4 color, Vector4 outline = default, float outlineW = 0f)
        => new() { Color = color, Color2 = color, Outline = outline, OutlineW = outlineW, Grad = new(0, 1) };
}

/// <summary>CPU vertex builder. Vertices are NDC.</summary>
public sealed class RmTextBatch
{
    private readonly List<float> _v = new(4096);
    public float Width { get; set; }
    public float Height { get; set; }

    /// <summary>
    /// Each quad is 6 vertices of 4 floats (x, y, u, v), and the count includes Rect quads as well
    /// as glyphs.
    /// </summary>
    public int GlyphCount => _v.Count / (6 * 4);
    public void Clear() => _v.Clear();
    public float[] ToArray() => _v.ToArray();

    private void Vert(Vector2 p, float u, float v)
    {
        // Maps pixels to NDC and flips y. With Width 800, x 200 becomes -0.5, and y 0 becomes the
        // top edge at +1.
        _v.Add(p.X / Width * 2 - 1);
        _v.Add(1 - p.Y / Height * 2);
        _v.Add(u);
        _v.Add(v);
    }

    /// <summary>One glyph quad at baseline (x, baseline) seen through <paramref name="xf"/>.</summary>
    public void Glyph(RmFont f, char c, float x, float baseline, float size, Matrix3x2 xf)
    {
        // Unknown or zero-width glyphs, such as a space, emit nothing, but Text still advances
        // past them.
        if (!f.TryGet(c, out var g) || g.W == 0) return;
        float s = size / f.Em;
        float x0 = x + g.XOff * s, y0 = baseline + g.YOff * s;
        float x1 = x0 + g.W * s, y1 = y0 + g.H * s;
        float u0 = (float)g.X / f.TexW, u1 = (float)(g.X + g.W) / f.TexW;
        // Atlas rows count down from the top, so v is flipped to 1 minus the row fraction.
        float v0 = 1 - (float)g.Y / f.TexH;
        float v1 = 1 - (float)(g.Y + g.H) / f.TexH;
        var p0 = Vector2.Transform(new(x0, y1), xf);
        var p1 = Vector2.Transform(new(x1, y1), xf);
        var p2 = Vector2.Transform(new(x1, y0), xf);
        var p3 = Vector2.Transform(new(x0, y0), xf);
        // Emits two triangles, (p0, p1, p2) and (p0, p2, p3), which together cover the quad.
        Vert(p0, u0, v1);
        Vert(p1, u1, v1);
        Vert(p2, u1, v0);
        Vert(p0, u0, v1);
        Vert(p2, u1, v0);
        Vert(p3, u0, v0);
    }

    /// <summary>Untransformed overloads, drawn through the identity transform.</summary>
    public void Glyph(RmFont f, char c, float x, float baseline, float size) => Glyph(f, c, x, baseline, size, Matrix3x2.Identity);

    public float Text(RmFont f, string text, float x, float baseline, float size) => Text(f, text, x, baseline, size, Matrix3x2.Identity);

    public void Rect(float x0, float y0, float x1, float y1) => Rect(x0, y0, x1, y1, Matrix3x2.Identity);

    public float Text(RmFont f, string text, float x, float baseline, float size, Matrix3x2 xf, float tracking = 0f)
    {
        for (int i = 0; i < text.Length; i++)
        {
            Glyph(f, text[i], x, baseline, size, xf);
            // The returned x is the pen position after the last character, trailing tracking
            // included.
            x += f.Advance(text[i], i + 1 < text.Length ? text[i + 1] : '\0', size) + tracking * size;
        }
        return x;
    }

    /// <summary>Solid quad for backdrops.</summary>
    public void Rect(float x0, float y0, float x1, float y1, Matrix3x2 xf)
    {
        var p0 = Vector2.Transform(new(x0, y1), xf);
        var p1 = Vector2.Transform(new(x1, y1), xf);
        var p2 = Vector2.Transform(new(x1, y0), xf);
        var p3 = Vector2.Transform(new(x0, y0), xf);

        // Texture coordinates are zero for every vertex of a solid quad.
        Vert(p0, 0, 0);
        Vert(p1, 0, 0);
        Vert(p2, 0, 0);
        Vert(p0, 0, 0);
        Vert(p2, 0, 0);
        Vert(p3, 0, 0);
    }
}
