using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators;

/// <summary>
/// Optional capability for operators that want to prepare render resources
/// (textures, shader programs, GPU uploads) before the first frame they are
/// asked to render.
///
/// The compiler triggers this once per graph compile so the first frame after a
/// patch load does not hitch on lazy initialization (shader prog creation,
/// original texture upload decoding, etc).
///
/// Implementations should be idempotent: if the resource is already warmed up,
/// Prewarm must not redo the work. This is important because nested or shared
/// graphs may call Prewarm on the same operator instance multiple times.
/// </summary>
public interface IPrewarmable
{
    /// <summary>
    /// May run several times on the same instance, so it must return early once its resources
    /// exist. Equal PrewarmOrder values keep compile order.
    /// </summary>
    void Prewarm(IRenderContext ctx);

    /// <summary>
    /// Relative Prewarm priority. Lower orders run first. Operators with equal
    /// order keep the topological compile order.
    /// </summary>
    int PrewarmOrder => 0;
}
