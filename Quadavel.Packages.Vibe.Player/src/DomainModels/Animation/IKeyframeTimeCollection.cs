namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>A track whose key times can be listed.</summary>
public interface IKeyframeTimeCollection
{
    IEnumerable<float> EnumerateKeyTimes();
}
