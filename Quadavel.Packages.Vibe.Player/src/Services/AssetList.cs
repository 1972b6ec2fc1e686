using System.Linq;
namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>
/// The reconciliation between a packed demo's assets.list and the bytes the
/// provider actually serves.
/// </summary>
public readonly record struct AssetListComparison( string[] Missing, string[] Extra )
{
    /// <summary>
    /// Holds only when both lists are empty; order and duplicates never affect it.
    /// </summary>
    public bool IsComplete => Missing.Length == 0 && Extra.Length == 0;
}

public static class AssetList
{
    /// <summary>
    /// TrimEntries also strips the '\r' from CRLF lines, and blank lines are dropped.
    /// </summary>
    public static string[] Parse( string text ) =>
        text.Split( '\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries )
            .Select( Normalize )
            .ToArray();

    /// <summary>
    /// Missing: listed, not served.
    /// Extra: served, not listed.
    /// The listing itself, "assets/assets.list", counts in neither.
    /// </summary>
    public static AssetListComparison Compare(
        IEnumerable<string> expected, IEnumerable<string> actual )
    {
        // Duplicates collapse, and case-sensitive ordinal matching means paths differing only in
        // case count as different.
        var listed        = ToSet( expected );
        var served        = ToSet( actual );
        var missing       = listed.Except( served );
        var extra         = served.Except( listed );
        // Sorting makes the result independent of input order.
        return new AssetListComparison( Sorted( missing ), Sorted( extra ) );
    }

    static HashSet<string> ToSet( IEnumerable<string> paths ) =>
        paths.Select( Normalize )
            .Where( p => p != "assets/assets.list" )
            .ToHashSet( StringComparer.Ordinal );

    static string[] Sorted( IEnumerable<string> paths ) =>
        paths.Order( StringComparer.Ordinal ).ToArray();

    static string Normalize( string path ) => path.Replace( '\\', '/' );
}
