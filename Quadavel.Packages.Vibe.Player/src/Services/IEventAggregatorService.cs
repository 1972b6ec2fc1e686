namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Sends messages to every added listener that implements <see cref="IListener{T}"/> for them.</summary>
public interface IEventAggregatorService
{
    void AddListener(object listener);
    bool RemoveListener(object listener);
    void SendMessage<TMessage>(in TMessage message);
}
