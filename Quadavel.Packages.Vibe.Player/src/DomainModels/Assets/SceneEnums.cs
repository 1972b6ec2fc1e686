namespace Quadavel.Packages.Vibe.Player.DomainModels.Assets;

/// <summary>The kind of an imported light, stored as a u32 in <c>.vibe-light</c> files.</summary>
public enum ImportedLightKind
{
}

/// <summary>The shading model of an imported material, stored as a byte in <c>.vibe-mesh</c> files.</summary>
public enum SceneMaterialKind
{
}

/// <summary>The role of a material's texture slot, stored as a byte in <c>.vibe-mesh</c> files.</summary>
public enum SceneMaterialTextureKind
{
}

/// <summary>The attributes a mesh's vertices carry, in the order they are laid out.</summary>
[Flags]
public enum VertexAttributes
{
    None = 0,
    Position = 1 << 0,
    Normal = 1 << 1,
    TexCoord0 = 1 << 2,
    Tangent = 1 << 3,
    Color0 = 1 << 4,
    BoneIndices = 1 << 5,
    BoneWeights = 1 << 6
}
