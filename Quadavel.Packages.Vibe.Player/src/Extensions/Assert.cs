/*
 * Null guard usable as an inline extension: NotNull returns its argument unchanged, or throws
 * ArgumentException naming the caller's argument expression when no custom message is given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Quadavel.Packages.Vibe.Player.Extensions;

public static class Assert
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T NotNull<T>(
        this T obj,
        string message = null,
        [CallerArgumentExpression(nameof(obj))] string argumentExpression = null
    ) where T : class
    {
        if (obj is null)
        {
            var defaultMessage = $"Object of type '{typeof(T)}' should not be null";
            Throw(message, defaultMessage, argumentExpression);
        }

        return obj;
    }

    /// <summary>
    /// DoesNotReturn tells nullable analysis that code after a call to Throw is unreachable.
    /// </summary>
    [DoesNotReturn]
    private static void Throw(string message, string defaultMessage, string argumentExpression) =>
        throw new ArgumentException(
            message ?? defaultMessage,
            paramName: message == null ? argumentExpression : null
        );
}
