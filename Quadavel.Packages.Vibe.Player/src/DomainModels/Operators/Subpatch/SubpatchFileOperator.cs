using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Quadavel.Packages.Vibe.Player.DomainModels.Operators.Subpatch;

/// <summary>
/// A <see cref="SubpatchOperator"/> whose nested patch is referenced as a file.
/// </summary>
public sealed class SubpatchFileOperator : SubpatchOperator
{
	public Guid Path { get => throw new NotSupportedException("Linked away"); }
}
