/*
 * Delivers each sent message to every registered listener that implements IListener of that
 * message type; a listener that throws is logged, and the others still receive the message.
 */
using System.Collections.Concurrent;
using Quadavel.Packages.Vibe.Player.DomainModels;

namespace Quadavel.Packages.Vibe.Player.Services;

public sealed class EventAggregatorService : IEventAggregatorService
{
    private readonly ILogService _log;
    private int _insertionIdx;
    private readonly ConcurrentDictionary<int, object> _listeners;

    public EventAggregatorService(ILogService log)
    {
        _log = log;
        _listeners = new();
    }

    public void AddListener(object listener)
    {
        // The interlocked increment gives each add its own key, so adding one object twice
        // registers it twice.
        var index = Interlocked.Increment(ref _insertionIdx);
        _listeners.TryAdd(index, listener);
    }

    public bool RemoveListener(object listener)
    {
        var kvp = _listeners.FirstOrDefault(kvp => kvp.Value == listener);
        // The Value check rejects the default pair that FirstOrDefault returns when nothing
        // matches, and each call removes only one registration.
        return kvp.Value == listener && _listeners.TryRemove(kvp.Key, out _);
    }

    public void SendMessage<TMessage>(in TMessage message)
    {
        foreach (var msgListener in _listeners.Values.OfType<IListener<TMessage>>())
        {
            try
            {
                msgListener.OnDataReceived(message);
            }
            catch (Exception ex)
            {
                _log.LogError($"Error handling message of type {typeof(TMessage)}", ex);
            }
        }
    }

    void IEventAggregatorService.SendMessage<TMessage>(in TMessage message) => SendMessage(message);
}
