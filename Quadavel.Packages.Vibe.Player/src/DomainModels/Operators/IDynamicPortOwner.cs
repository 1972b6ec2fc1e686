using Quadavel.Packages.Vibe.Player.DomainModels.Ports;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>An operator whose ports are added at run time, such as one per shader uniform.</summary>
public interface IDynamicPortOwner
{
    Port AddDynamicValuePort(string name, PortDirection direction, Type valueType, int? displayOrder = null, Guid? id = null);
    Port AddDynamicValuePort<T>(string name, PortDirection direction, T defaultValue, int? displayOrder = null, Guid? id = null);
    Port AddDynamicTriggerPort(string name, PortDirection direction, int? displayOrder = null, Guid? id = null);
}
