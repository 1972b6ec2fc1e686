/*
 * Immutable record of build metadata strings, each settable only in an object initializer and
 * defaulting to empty so no property starts null.
 */
#pragma warning disable CS8632
#nullable enable annotations

namespace Quadavel.Packages.Vibe.Player.Assets;
public sealed record BuildInfo
{
    public string Engine { get; init; } = "";
    public string CommitDate { get; init; } = "";
    public string Configuration { get; init; } = "";
    public string Target { get; init; } = "";
    public string DotNetSdk { get; init; } = "";
    public string Emscripten { get; init; } = "";
    public string Options { get; init; } = "";
}
