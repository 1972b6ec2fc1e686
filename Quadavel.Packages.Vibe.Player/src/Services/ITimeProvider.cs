namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>The session clock, read through the stack of pushed time transforms.</summary>
public interface ITimeProvider
{
    TimeSpan Elapsed { get; }

    /// <summary>Pushes a transform that is popped when the returned scope is disposed.</summary>
    TimeScope PushScoped(TimeTransform transform);

    void Pop();
}
