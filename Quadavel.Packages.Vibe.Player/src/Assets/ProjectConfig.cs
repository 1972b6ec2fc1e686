/*
 * Holds a project's configuration: optional release metadata, an optional launcher theme, and
 * settings whose defaults are an "Auto" aspect ratio, one warmup frame and 4 MSAA samples.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.Assets;

public class ProjectConfig
{
    public ReleaseInfo? Metadata { get; set; }

    public LauncherTheme? Launcher { get; set; }

    public ConfigSettings Settings { get; set; } = new();
}

public sealed record LauncherTheme
{
    public string? Accent { get; init; }
    public string? Text { get; init; }
    public string? TextMuted { get; init; }
    public string? CardBg { get; init; }
    public string? PageBg { get; init; }
    public string? CardBorder { get; init; }
    public string? ButtonBg { get; init; }
    public string? PrimaryBg { get; init; }
    public string? PrimaryText { get; init; }
    public string? ProgressFill { get; init; }

    public float? CardRadius { get; init; }
    public float? BorderWidth { get; init; }

    /// <summary>
    /// Record value equality compares against a default instance, so this is true only when every
    /// property is null; JsonIgnore keeps it out of JSON.
    /// </summary>
    [JsonIgnore]
    public bool IsEmpty => this == new LauncherTheme();
}

public class ConfigSettings
{
    public string AspectRatio { get; set; } = "Auto";

    public float? AspectRatioValue { get; set; }

    public int WarmupFrameCount { get; set; } = 1;

    public int MsaaSamples { get; set; } = 4;
}
