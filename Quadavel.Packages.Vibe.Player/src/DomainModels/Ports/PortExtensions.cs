using System.Linq;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public static class PortExtensions
{
    /// <summary>
    /// Removes all links, each link is again removed from the partner port.
    /// </summary>
    /// <param name="port"></param>
    public static void UnlinkAll(this Port port)
    {
        // Copied to an array first because RemoveLink changes the list being enumerated.
        foreach (Link link in port.ReadLinks.ToArray())
        {
            port.RemoveLink(link);
            link.GetPartnerPortFor(in port)?.RemoveLink(link);
        }
    }
}
