// Stand-in for the StbImageNext package, which is not served here: the members the player calls,
// forwarding to the served StbImageSharp, whose API is the same.
namespace StbImageNext;

/// <summary>The channel layout an image is decoded to; the values match StbImageSharp's.</summary>
public enum ColorComponents
{
    RedGreenBlueAlpha = 4
}

/// <summary>A decoded image: its pixels in the asked-for layout, and the layout it was stored in.</summary>
public sealed class ImageResult
{
    public int Width { get; private init; }
    public int Height { get; private init; }
    public ColorComponents SourceComp { get; private init; }
    public byte[] Data { get; private init; } = [];

    public static ImageResult FromMemory(byte[] data, ColorComponents requiredComponents)
    {
        var image = StbImageSharp.ImageResult.FromMemory(data, (StbImageSharp.ColorComponents)requiredComponents);
        return new ImageResult { Width = image.Width, Height = image.Height, SourceComp = (ColorComponents)image.SourceComp, Data = image.Data };
    }
}
