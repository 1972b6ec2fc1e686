/*
 * Shader reference by program id with outputs by location and name. The one-argument form has
 * none.
 */
namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

public sealed record ShaderRef(string ProgramId, ShaderOutputRef[] Outputs) : IUpstreamOnlyRef
{
  public ShaderRef(string programId)
    : this(programId, Array.Empty<ShaderOutputRef>())
  { }
}

public sealed record ShaderOutputRef(int Location, string Name);
