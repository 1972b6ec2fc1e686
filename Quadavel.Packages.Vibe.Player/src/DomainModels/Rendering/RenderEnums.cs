namespace Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

/// <summary>The storage format of a render target texture.</summary>
public enum RenderTargetFormat
{
    Rgba8 = 0,
    Rgba16F,
    DepthF32
}

public enum TextureFilter
{
    Linear,
    Nearest
}

public enum TextureWrap
{
    ClampToEdge,
    Repeat,
    MirroredRepeat,
    ClampToBorder,
    MirroredClampToEdge
}

/// <summary>How drawn colour is combined with the target; stored as a byte in <c>.vibe-rig</c> files.</summary>
public enum BlendMode
{
    None,
    Normal,
    Additive,
    Multiply,
    Subtractive,
    Max,
    Opaque
}

/// <summary>What a bound framebuffer does with depth: keep the current state, or turn it off.</summary>
public enum DepthMode
{
    Keep,
    Off
}

/// <summary>How a render target is sized: fixed, the frame's size, or the frame's size scaled.</summary>
public enum RenderTargetSizeMode
{
    Fixed,
    MatchFrame,
    FrameScale
}

/// <summary>The render context's state stacks, each undone by one pop.</summary>
public enum RenderStack
{
    Transform,
    Transform2D,
    Projection,
    View,
    Shader,
    Uniforms,
    BlendMode,
    DepthMask,
    ColorMask,
    DepthTest,
    Framebuffer
}
