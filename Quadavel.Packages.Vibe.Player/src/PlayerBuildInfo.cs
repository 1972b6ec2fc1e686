namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// Stamps the Player with the time of the commit it was built from.
/// </summary>
public static partial class PlayerBuildInfo
{
    /// <summary>
    /// The value is in 100-nanosecond ticks and is marked UTC, not local time.
    /// </summary>
    public static readonly DateTime CommitDate = new DateTime( 639317618660000000L, DateTimeKind.Utc );
}
