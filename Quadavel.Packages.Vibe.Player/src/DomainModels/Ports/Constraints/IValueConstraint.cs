namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports.Constraints;

/// <summary>Brings a value into the range a port allows.</summary>
public interface IValueConstraint<T>
{
    T Coerce(T value);
}
