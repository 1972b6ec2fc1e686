/*
 * Direction a port faces: either In or Out.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public enum PortDirection
{
    In,
    Out
}
