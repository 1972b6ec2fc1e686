namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

/// <summary>Raised before a value changes; setting <paramref name="cancel"/> keeps the old value.</summary>
public delegate void ValueChangingDelegate<T>(in T oldValue, in T newValue, ref bool cancel);

/// <summary>Raised before an item is removed; setting <paramref name="cancel"/> keeps it.</summary>
public delegate void ValueRemovingDelegate<T>(in T item, ref bool cancel);
