namespace Quadavel.Packages.Vibe.Player;

/// <summary>
/// How a demo that declared an aspect presents in a window that doesn't have
/// it: centred, filling width or height, bars on the rest.
/// </summary>
static class ViewportFit
{
    /// <summary>
    /// A null ratio means no declared aspect, so the whole window is used.
    /// </summary>
    public static (int X, int Y, int W, int H) Letterbox( int width, int height, float? ratio )
    {
        if ( ratio is not { } r ) return ( 0, 0, width, height );
        // A wider window gets bars left and right. For example, 1920x1080 at 4:3 gives (240, 0,
        // 1440, 1080).
        if ( width / (float)height > r )
        {
            var w = (int)( height * r );
            return ( ( width - w ) / 2, 0, w, height );
        }

        // Otherwise bars go above and below; the size is truncated, so it can be a pixel short.
        var h = (int)( width / r );
        return ( 0, ( height - h ) / 2, width, h );
    }
}
