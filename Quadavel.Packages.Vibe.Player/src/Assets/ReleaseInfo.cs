/*
 * Holds a release's descriptive text, each field defaulting to an empty string rather than null,
 * plus optional build information that stays null when absent.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

public class ReleaseInfo
{
    public string Title { get; set; } = "";

    public string Byline { get; set; } = "";

    public string Description { get; set; } = "";

    public string Copyright { get; set; } = "";
    public string Version { get; set; } = "";

    public string FooterHtml { get; set; } = "";

    public string SecretTooltip { get; set; } = "";

    public string Party { get; set; } = "";

    public string Category { get; set; } = "";

    public string DeveloperNote { get; set; } = "";

    public string MadeAt { get; set; } = "";

    public BuildInfo? Build { get; set; }
}
