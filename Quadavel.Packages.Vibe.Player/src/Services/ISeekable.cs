namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Moves the clock to a point in time.</summary>
public interface ISeekable
{
    void Seek(TimeSpan to);
}
