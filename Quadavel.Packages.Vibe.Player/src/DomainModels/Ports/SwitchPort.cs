using System;
using System.Linq;
using Quadavel.Packages.Vibe.Player.DomainModels.Operators;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Ports;

public class SwitchPort<TEnum>(Operator owner, string name, TEnum value)
    : SelectablePort<TEnum>(owner, name, value, CreateEnumTuples()) where TEnum : struct, Enum
{
    /// <summary>
    /// Every member of TEnum becomes an option, labelled by its name.
    /// </summary>
    private static (string, TEnum)[] CreateEnumTuples() =>
    [.. Enum.GetValues<TEnum>().Select(e => (e.ToString(), e))]; // a project does not know before it gets instantiated, with which T the SwitchPort will be utilized
}
