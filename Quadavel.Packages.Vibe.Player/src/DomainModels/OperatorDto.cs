/*
 * Holds one operator in serializable form: id and type, raw JSON values by name, optional
 * technical name, optional dynamic port definitions and JSON state.
 */
using System.Text.Json;

namespace Quadavel.Packages.Vibe.Player.DomainModels;
public class OperatorDto
{
    public string Id { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public Dictionary<string, JsonElement> Values { get; set; } = new();
    public string? TechnicalName { get; set; }
    public List<PortDefinitionDto>? DynamicInPorts { get; set; }
    public List<PortDefinitionDto>? DynamicOutPorts { get; set; }
    public JsonElement? State { get; set; }
}
