namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// The provenance line for the About popup — where and when this was made,
/// what it was built with — as pure functions.
/// </summary>
public static class ReleaseProvenance
{
    public static string Describe( string party, string category, string madeAt )
    {
        // With no creation time there is no line at all, whatever party or category is given.
        if ( string.IsNullOrWhiteSpace( madeAt ) ) return "";
        var venue = party.Trim();
        var cat = category.Trim();
        // With no party, the category is ignored.
        var where = venue.Length == 0
            ? "Released out of compo"
            : Venue( venue, cat );
        // Keeps at most the first ten characters, e.g. an ISO timestamp becomes its yyyy-MM-dd
        // part; shorter text stays whole.
        var day = madeAt.Trim()[..Math.Min( 10, madeAt.Trim().Length )];
        return $"{where}, made {day}";
    }

    // "Built with .NET SDK 11.0.100-preview.7 for Browser, Emscripten 5.0.3".
    // Empty when no SDK is given.
    public static string BuildLine( string dotNetSdk, string target, string emscripten ) =>
        dotNetSdk is { Length: > 0 } sdk
            ? $"Built with .NET SDK {sdk}"
              + ( target is { Length: > 0 } ? $" for {target}" : "" )
              + ( emscripten is { Length: > 0 } ? $", Emscripten {emscripten}" : "" )
            : "";

    /// <summary>
    /// Whitespace-only options give an empty line rather than a bare label.
    /// </summary>
    public static string OptionsLine( string options ) =>
        string.IsNullOrWhiteSpace( options ) ? "" : $"Build options: {options.Trim()}";

    static string Venue( string party, string category ) =>
        category.Length == 0
            ? $"Released at {party}"
            : $"Released at {party} ({category})";
}
