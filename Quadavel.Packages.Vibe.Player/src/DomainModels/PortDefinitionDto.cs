namespace Quadavel.Packages.Vibe.Player.DomainModels;

/// <summary>
/// Represents the information about a port definition from dynamic operator ports
/// </summary>
/// <param name="Id">ID of the port</param>
/// <param name="Name">Name of the port</param>
/// <param name="ValueTypeName">Value type name of the port if it is a value port</param>
/// <param name="Kind">Kind of the port to create</param>
/// <param name="DisplayOrder">Order to display the port</param>
public record PortDefinitionDto(string Name, string ValueTypeName, PortKind Kind = PortKind.Value, int DisplayOrder = 0, Guid? Id = null)
{
    /// <summary>
    /// Name of the port
    /// </summary>
    public string Name { get; init; } = Name;

    /// <summary>
    /// Value type name of the port if it is a value port
    /// </summary>
    public string ValueTypeName { get; init; } = ValueTypeName;

    /// <summary>
    /// Kind of the port to create
    /// </summary>
    public PortKind Kind { get; init; } = Kind;

    /// <summary>
    /// Order to display the port
    /// </summary>
    public int DisplayOrder { get; init; } = DisplayOrder;

    /// <summary>
    /// ID of the port
    /// </summary>
    public Guid? Id { get; init; } = Id;
}
