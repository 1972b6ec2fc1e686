/*
 * Tracks held keys, plus the keys newly pressed or released this frame; EndFrame clears those
 * per-frame sets.
 */
using Silk.NET.Input;

namespace Quadavel.Packages.Vibe.Player.Services;

public sealed class InputProvider : IInputProvider
{
    private readonly HashSet<Key> _downKeys = new();
    private readonly HashSet<Key> _pressedKeys = new();
    private readonly HashSet<Key> _releasedKeys = new();

    public void KeyDown(Key key)
    {
        // Add returns false while the key is still held, so a repeated KeyDown marks no second
        // press.
        if (_downKeys.Add(key))
        {
            _pressedKeys.Add(key);
        }
    }

    public void KeyUp(Key key)
    {
        if (_downKeys.Remove(key))
        {
            _releasedKeys.Add(key);
        }
    }

    public void EndFrame()
    {
        _pressedKeys.Clear();
        _releasedKeys.Clear();
    }
}
