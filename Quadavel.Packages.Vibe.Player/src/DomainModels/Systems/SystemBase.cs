using Quadavel.Packages.Vibe.Player.Services;
using Pure.DI;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Systems;

/// <summary>
/// Base class for all systems that execute logic for a patch.
/// Systems are owned by a <see cref="Patch"/> and handle specific aspects of patch execution.
/// </summary>
public abstract class SystemBase : ISystem, IPatchOwned
{
    private Patch? _owner;

    /// <inheritdoc />
    public abstract void Execute();

    /// <inheritdoc />
    public Patch? Owner
    {
        get => _owner;
        // The owner can be set only once. The same patch again does nothing and a different patch
        // throws. Null detaches the system.
        set
        {
            if(value == null)
            {
                // Called before _owner is cleared, so overrides can still reach the patch to
                // unsubscribe. It also runs when no owner was set.
                OnOwnerRemoving();
                _owner = null;
                return;
            }

            if(ReferenceEquals(_owner, value))
            {
                return;
            }

            if(_owner != null)
            {
                throw new InvalidOperationException("Cannot change the owner of a system once it has been set.");
            }

            _owner = value;
            OnOwnerSet();
        }
    }

    /// <summary>
    /// Called when the owner of this system has been set.
    /// </summary>
    protected virtual void OnOwnerSet()
    {
    }

    /// <summary>
    /// Called when the owner of this system is about to be removed.
    /// </summary>
    protected virtual void OnOwnerRemoving()
    {
    }

    /// <summary>
    /// Gets the instance of the log service used by the patch to resolve concrete dependencies when configuring its entities.
    /// </summary>
    [Dependency]
    public required ILogService Log { get; init; }
}
