namespace Quadavel.Packages.Vibe.Player.Services;

/// <summary>Receives the messages of type <typeparamref name="T"/> sent through the event aggregator.</summary>
public interface IListener<T>
{
    void OnDataReceived(in T msg);
}
