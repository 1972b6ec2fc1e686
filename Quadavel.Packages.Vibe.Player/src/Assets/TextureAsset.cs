/*
 * Records a loaded texture's path, dimensions and source channel count, plus an OpenGL handle that
 * can be assigned after construction; its Name is the relative path.
 */
namespace Quadavel.Packages.Vibe.Player.Assets;

/// <summary>A loaded texture asset backed by an OpenGL handle.</summary>
public class TextureAsset:Asset
{
  private uint _glTextureId;
  private readonly int _width;
  private readonly int _height;
  private readonly int _sourceChannels;

  public required string RelativePath { get; init; }
  public uint GlTextureId { set => _glTextureId = value; }
  public int Width { init => _width = value; }
  public int Height { init => _height = value; }
  public int SourceChannels { init => _sourceChannels = value; }
  public override string Name => RelativePath;
}
