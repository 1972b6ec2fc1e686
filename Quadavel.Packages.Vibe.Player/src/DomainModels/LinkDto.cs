namespace Quadavel.Packages.Vibe.Player.DomainModels;
/// <summary>
/// Ports are named both by optional Guid and by name. Unset Guids are null and unset names are
/// empty, so either form may be missing.
/// </summary>
public class LinkDto
{
    /// <summary>
    /// Id of the source port
    /// </summary>
    public Guid? SourcePortId { get; set; }

    /// <summary>
    /// Id of the target port
    /// </summary>
    public Guid? TargetPortId { get; set; }

    /// <summary>
    /// ID of the source operator
    /// </summary>
    public string SourceId { get; set; } = string.Empty;

    /// <summary>
    /// Name of the source port
    /// </summary>
    public string SourcePort { get; set; } = string.Empty;

    /// <summary>
    /// ID of the target operator
    /// </summary>
    public string TargetId { get; set; } = string.Empty;

    /// <summary>
    /// Name of the target port. This is a port name on the target.
    /// </summary>
    public string TargetPort { get; set; } = string.Empty;
}
