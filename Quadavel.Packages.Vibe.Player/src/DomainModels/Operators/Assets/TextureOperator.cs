using Quadavel.Packages.Vibe.Player.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Assets;
using Quadavel.Packages.Vibe.Player.DomainModels.Ports;
using Quadavel.Packages.Vibe.Player.DomainModels.Rendering;
using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Assets;

/// <summary>
/// Converts a runtime asset handle into a bindable texture. When the operator triggers and the asset
/// resolves, its filter and wrap parameters are applied; the reference flows to the output either way.
/// Filter/Wrap are configuration switches, not triggered events, so they are explicit.
/// </summary>
public sealed class TextureOperator : TriggerableOperator
{
    /// <summary>
    /// The asset path doubles as the output value; it is passed on whether or not the asset
    /// resolves.
    /// </summary>
    private readonly ValuePort<TextureRef?> _assetPath;
    private readonly SwitchPort<TextureFilter> _filter;
    private readonly SwitchPort<TextureWrap> _wrap;
    private readonly ValuePort<TextureRef?> _textureOut;

    [Dependency]
    public required IVibeAssetLookup Assets { get; set; }

    public TextureOperator()
        : base(inTriggerName: "Render", outTriggerName: "Trigger")
    {
        _assetPath = this.AddInValue<TextureRef?>("AssetPath", null);
        _filter = this.AddInSwitch<TextureFilter>("Filter", TextureFilter.Linear);
        _wrap = this.AddInSwitch<TextureWrap>("Wrap", TextureWrap.ClampToEdge);
        _textureOut = this.AddOutValue<TextureRef?>("Texture", null);
    }

    protected override void TriggerSuccessors()
    {
        var texture = _assetPath.Value;

        // A null path skips parameter setup and publishes null as the texture.
        if (texture is not null)
        {
            var key = texture.BindingKey;

            // Filter and wrap are only applied when the key resolves to a TextureAsset; an
            // unresolved key still flows out unchanged.
            if (Assets.TryGetAsset<TextureAsset>(key) is not null)
            {
                // With no owner or render context the settings are skipped without error and the
                // trigger still proceeds.
                Owner?.RenderContext?.SetTextureParameters(key, _filter.Value, _wrap.Value);
            }
        }

        // Set before triggering so successors read this pass's reference, not the previous one.
        _textureOut.Value = texture;
        base.TriggerSuccessors();
    }

    protected override void OnDetachedFromPatch(Patch patch)
    {
    }
}
