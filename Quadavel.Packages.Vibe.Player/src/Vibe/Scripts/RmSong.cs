/*
 * Holds one song's timing data in static tables and answers time queries against them, all in
 * seconds from the song's start. Section starts, the raw lyric strings and the energy samples are
 * literal arrays, and the lyric strings are parsed into Lines once, when the class is first used.
 * SectionAt, LineIndexAt and LastStartedLine scan their tables backwards from the end, so each
 * table must stay sorted by ascending start time. EnergyAt interpolates between per-second
 * samples, and Beat and BeatTime convert between seconds and beat numbers on a fixed grid.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Vibe.Scripts;

/// <summary>
/// Song metadata, hard-coded: section starts, timed vocal lines and a per-second energy curve.
/// </summary>
public static class RmSong
{
    /// <summary>
    /// Members are listed in playing order, the same order as the Sections table, although
    /// SectionAt reads ids from that table rather than from enum values.
    /// </summary>
    public enum Sec
    {
        Intro,
        Verse1,
        Chorus1,
        Verse2,
        Chorus2,
        Verse3,
        Break,
        Bridge,
        Chorus3,
        Outro,
        Tail
    }

    /// <summary>
    /// Start is an absolute song time on the same clock as Line.Start and Line.End, not an offset
    /// within its line.
    /// </summary>
    public sealed record Word(string Text, float Start);

    /// <summary>
    /// Section holds the lowercase label from the raw string, not a Sec value, so code that uses it
    /// must compare it as text.
    /// </summary>
    public sealed record Line(string Section, float Start, float End, Word[] Words)
    {
        public string Text => string.Join(" ", Words.Select(w => w.Text));
    }

    /// <summary>
    /// Beat and BeatTime are exact inverses: BeatTime(4) gives 8.892 + 4 × 0.88236 = 12.42144, and
    /// Beat of that gives 4 back. Times before 8.892 give negative beats.
    /// </summary>
    public static float Beat(float t) => (t - 8.892f) / 0.88236f;
    public static float BeatTime(float beat) => 8.892f + beat * 0.88236f;

    public static readonly (Sec Id, float Start)[] Sections =
    {
        (Sec.Intro, 0f), (Sec.Verse1, 15.76f), (Sec.Chorus1, 31.76f), (Sec.Verse2, 45.88f),
        (Sec.Chorus2, 61.76f), (Sec.Verse3, 76.06f), (Sec.Break, 91.44f), (Sec.Bridge, 120.12f),
        (Sec.Chorus3, 135.92f), (Sec.Outro, 151.47f), (Sec.Tail, 167.00f)
    };

    /// <summary>
    /// Walks back from the last section to the first one whose start is at or before t. The loop
    /// stops at index 0, so any t below zero still maps to Intro. For t = 50 it stops at Verse2
    /// (45.88) and returns 61.76, the next section's start, as the end.
    /// </summary>
    public static (Sec Id, float Start, float End) SectionAt(float t)
    {
        int i = Sections.Length - 1;
        while (i > 0 && t < Sections[i].Start) i--;
        // The last section has no successor, so its end is this fixed value, and any t beyond it
        // still reports Tail.
        float end = i + 1 < Sections.Length ? Sections[i + 1].Start : 177.237f;
        return (Sections[i].Id, Sections[i].Start, end);
    }

    // the line end is capped at 3.2 s after its last word starts
    static Line Parse(string s)
    {
        // Expects exactly "section|end|words" with space-separated words. A missing part, a word
        // without '@' or an unparsable number throws, and because this runs from a static
        // initializer the whole class then fails to load.
        var p = s.Split('|');
        var words = p[2].Split(' ').Select(w =>
        {
            // Using LastIndexOf lets the word text itself contain '@'; only the part after the
            // last '@' is read as the start time.
            int at = w.LastIndexOf('@');
            return new Word(w[..at], float.Parse(w[(at + 1)..], CultureInfo.InvariantCulture));
        }).ToArray();
        // Example: the last chorus1 line lists 45.88 as its end, but its last word starts at
        // 41.90, so the end becomes 41.90 + 3.2 = 45.10.
        float end = Math.Min(float.Parse(p[1], CultureInfo.InvariantCulture), words[^1].Start + 3.2f);
        // A line's start is always its first word's start; the raw end field never affects it.
        return new Line(p[0], words[0].Start, end, words);
    }

    static readonly string[] Raw =
    {
        // section | line end | word@start ...
        // verse1
        "verse1|19.24|Tape@15.76 deck@16.31 loaded@16.68 in@17.08 the@17.33 dark@17.57",
        "verse1|22.80|Sixty-four@19.24 kilobytes@20.50 spark@21.18",
        "verse1|24.64|Raster@22.80 bars@23.33 across@23.52 the@23.96 screen@24.18",
        "verse1|26.40|Coolest@24.64 cracktro@25.16 ever@25.64 seen@26.05",
        "verse1|28.27|Hacking@26.40 chips@26.86 to@27.19 make@27.32 them@27.59 sing@27.86",
        "verse1|31.76|Watch@28.27 what@28.47 tiny@28.72 chips@29.15 can@29.35 bring@29.87",
        // chorus1
        "chorus1|34.80|Push@31.76 the@32.33 pixels@32.65 past@33.44 the@33.93 line@34.30",
        "chorus1|38.32|Force@34.80 the@35.00 frame@35.23 to@35.96 bend@36.18 in@36.61 time@36.95",
        "chorus1|40.08|Making@38.32 magic@38.82 out@39.23 of@39.48 bytes@39.64",
        "chorus1|45.88|Setting@40.08 hardware@40.57 all@41.44 alight@41.90",
        // verse2
        "verse2|49.32|Amiga@45.88 timing@46.65 synchronized@47.10",
        "verse2|52.80|Copper@49.32 lists@49.61 before@50.51 your@50.65 eyes@51.11",
        "verse2|54.64|Tracker@52.80 channels@53.31 playing@53.85 fast@54.34",
        "verse2|56.46|Breakbeats@54.64 floating@55.06 from@55.61 the@55.74 past@55.99",
        "verse2|58.20|Paula@56.46 chip@56.96 is@57.24 booming@57.38 loud@57.88",
        "verse2|61.76|Showing@58.20 off@58.70 before@58.99 the@59.30 crowd@59.80",
        // chorus2
        "chorus2|64.85|Push@61.76 the@62.44 pixels@62.64 past@63.49 the@63.89 line@64.27",
        "chorus2|68.49|Force@64.85 the@65.10 frame@65.33 to@65.95 bend@66.14 in@66.68 time@67.06",
        "chorus2|70.25|Making@68.49 magic@68.86 out@69.31 of@69.62 bytes@69.78",
        "chorus2|73.64|Setting@70.25 hardware@70.68 all@71.44 alight@71.99",
        "chorus2|76.06|Setting@73.64 hardware@74.00 all@74.96 alight@75.46",
        // verse3
        "verse3|79.44|PC@76.06 tunnel@76.86 spinning@77.29 fast@77.74",
        "verse3|81.04|Software@79.44 render@79.97 built@80.37 to@80.53 last@80.71",
        "verse3|82.94|Four@81.04 kilobytes@81.19 of@81.81 pure@82.06 design@82.32",
        "verse3|84.44|Shading@82.94 every@83.43 single@83.78 line@84.08",
        "verse3|86.68|Flat@84.44 shaded@84.63 cubes@85.18 in@85.48 3D@85.63 space@85.92",
        "verse3|91.44|Winning@86.68 every@87.06 party@87.53 place@90.75",
        // bridge
        "bridge|123.34|Human@120.12 tricks@120.68 were@121.08 just@121.24 a@121.49 start@121.77",
        "bridge|125.10|Now@123.34 algorithms@123.55 play@124.34 their@124.57 part@124.90",
        "bridge|128.63|Machine@125.10 learning@125.62 finds@126.21 the@126.58 way@126.80",
        "bridge|130.25|No@128.63 more@128.85 assembly@129.05 lines@129.62 today@129.97",
        "bridge|132.12|The@130.25 bitter@130.49 lesson@131.04 proves@131.41 it@131.73 true@131.95",
        "bridge|135.06|The@132.12 code@132.38 is@132.73 smarter@132.90 now@133.26 than@133.51 you@133.79",
        "bridge|135.92|Smarter@135.06 now@135.46",
        // chorus3
        "chorus3|139.02|Push@135.92 the@136.59 pixels@136.79 past@137.68 the@138.17 line@138.63",
        "chorus3|142.51|Force@139.02 the@139.31 frame@139.46 to@140.09 bend@140.40 in@140.75 time@141.00",
        "chorus3|144.18|Making@142.51 magic@142.98 out@143.41 of@143.65 bytes@143.92",
        "chorus3|147.65|Setting@144.18 hardware@144.79 all@145.54 alight@146.08",
        "chorus3|151.47|Setting@147.65 hardware@148.29 all@149.07 alight@149.55",
        // outro
        "outro|155.12|And@151.47 every@151.83 frame@152.41 you@152.85 saw@153.33 tonight@153.87",
        "outro|158.54|Was@155.12 synthesized@155.33 in@156.38 pure@156.93 light@157.56",
        "outro|162.09|An@158.54 AI@158.89 made@159.51 this@159.88 sound@160.45 and@160.85 view@161.31",
        "outro|164.44|Now@162.09 back@162.46 to@162.62 single@162.80 beeps@163.29 for@163.66 you@163.96",
        "outro|167.40|Back@164.44 to@164.59 single@164.88 beeps@165.92"
    };

    /// <summary>
    /// Static fields initialize in textual order, so this must stay below Raw; if it were above,
    /// Raw would still be null here.
    /// </summary>
    public static readonly Line[] Lines = Raw.Select(Parse).ToArray();

    /// <summary>
    /// Only the last line whose start, less pre, has passed is checked. If t is already past that
    /// line's end plus post, the result is -1 rather than an earlier line, which relies on lines
    /// not overlapping. For t = 45.5 the candidate is the chorus1 line ending at 45.10, so it
    /// returns -1; the next line only counts from 45.83. The Break section has no lines, so it also
    /// yields -1.
    /// </summary>
    public static int LineIndexAt(float t, float pre = 0.05f, float post = 0f)
    {
        for (int i = Lines.Length - 1; i >= 0; i--)
        {
            if (t >= Lines[i].Start - pre) return t < Lines[i].End + post ? i : -1;
        }
        return -1;
    }

    /// last line whose start has passed
    public static int LastStartedLine(float t, float pre = 0.05f)
    {
        // Unlike LineIndexAt it ignores line ends, so gaps such as the break keep returning the
        // previous line; before 15.71 it returns -1.
        for (int i = Lines.Length - 1; i >= 0; i--)
            if (t >= Lines[i].Start - pre) return i;
        return -1;
    }

    /// Energy level per second of the song, linearly interpolated by EnergyAt.
    static readonly float[] Energy =
    {
        0.010f, 0.050f, 0.080f, 0.080f, 0.080f, 0.070f, 0.080f, 0.100f,
        0.110f, 0.110f, 0.110f, 0.080f, 0.070f, 0.100f, 0.120f, 0.120f,
        0.240f, 0.220f, 0.220f, 0.240f, 0.240f, 0.220f, 0.220f, 0.220f,
        0.210f, 0.230f, 0.240f, 0.240f, 0.230f, 0.200f, 0.180f, 0.170f,
        0.250f, 0.240f, 0.250f, 0.240f, 0.260f, 0.250f, 0.250f, 0.260f,
        0.240f, 0.250f, 0.270f, 0.240f, 0.240f, 0.250f, 0.200f, 0.200f,
        0.210f, 0.250f, 0.220f, 0.230f, 0.220f, 0.260f, 0.230f, 0.240f,
        0.240f, 0.240f, 0.230f, 0.200f, 0.190f, 0.170f, 0.260f, 0.230f,
        0.250f, 0.250f, 0.260f, 0.250f, 0.260f, 0.250f, 0.230f, 0.250f,
        0.270f, 0.250f, 0.250f, 0.240f, 0.200f, 0.180f, 0.160f, 0.180f,
        0.170f, 0.180f, 0.180f, 0.210f, 0.230f, 0.210f, 0.230f, 0.210f,
        0.230f, 0.260f, 0.160f, 0.210f, 0.280f, 0.250f, 0.260f, 0.270f,
        0.260f, 0.270f, 0.290f, 0.290f, 0.270f, 0.230f, 0.230f, 0.270f,
        0.290f, 0.230f, 0.220f, 0.210f, 0.250f, 0.280f, 0.250f, 0.260f,
        0.290f, 0.290f, 0.270f, 0.240f, 0.310f, 0.250f, 0.260f, 0.210f,
        0.160f, 0.100f, 0.100f, 0.120f, 0.110f, 0.110f, 0.120f, 0.170f,
        0.180f, 0.160f, 0.170f, 0.150f, 0.180f, 0.200f, 0.230f, 0.230f,
        0.280f, 0.230f, 0.250f, 0.250f, 0.260f, 0.250f, 0.270f, 0.270f,
        0.250f, 0.260f, 0.270f, 0.270f, 0.270f, 0.250f, 0.160f, 0.070f,
        0.090f, 0.100f, 0.100f, 0.080f, 0.100f, 0.110f, 0.080f, 0.110f,
        0.110f, 0.110f, 0.090f, 0.100f, 0.130f, 0.130f, 0.090f, 0.030f,
        0.010f, 0.000f, 0.000f, 0.020f, 0.030f, 0.020f, 0.010f, 0.000f,
        0.000f, 0.000f
    };

    public static float EnergyAt(float t)
    {
        // Sample k is treated as the value at k + 0.5 s, which is why t is shifted by 0.5. The
        // upper clamp keeps i at most Length - 2, so i + 1 stays in the array, and times past the
        // end hold close to the last sample. Example: t = 16 gives f = 15.5 and i = 15, so the
        // result is 0.12 + (0.24 − 0.12) × 0.5 = 0.18.
        float f = Math.Clamp(t - 0.5f, 0f, Energy.Length - 1.001f);
        int i = (int)f;
        return Energy[i] + (Energy[i + 1] - Energy[i]) * (f - i);
    }
}
