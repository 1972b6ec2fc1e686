using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Animation;

/// <summary>A step track of any value type, written to its port at a time.</summary>
public interface IDiscreteClip : IKeyframeTimeCollection
{
    void ApplyTo(Port port, float t);
}
