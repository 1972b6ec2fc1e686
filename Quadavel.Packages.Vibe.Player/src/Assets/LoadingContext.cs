/*
 * Bundles the render context and data provider that asset loading works with; both are fixed at
 * construction and read-only.
 */
using Quadavel.Packages.Vibe.Player.DomainModels;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;

namespace Quadavel.Packages.Vibe.Player.Assets;

public class LoadingContext(
    IRenderContext   renderContext,
    IDataProvider    dataProvider)
{
    public IRenderContext RenderContext { get; } = renderContext;

    public IDataProvider DataProvider { get; } = dataProvider;
}
