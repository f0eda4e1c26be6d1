using System;
using MudBlazor;

namespace Syrilix.Shared.Messages;

/// <summary>
/// Extension methods on <see cref="ISnackbar"/> that accept a <see cref="MessageDef"/> instead of a
/// raw string. Lives here (in the UI project) rather than on <see cref="Err"/> itself, so
/// message defs stay representation-agnostic.
/// </summary>
public static class SnackbarMessageExtensions
{
    /// <summary>
    /// Lookup only. Severity, options and key pass straight through to the library.
    /// </summary>
    public static Snackbar Add(this ISnackbar snackbar,
        MessageDef def,
        Severity severity = Severity.Normal,
        Action<SnackbarOptions>? configure = null,
        string? key = null)
        => snackbar.Add(Msg.Get(def), severity, configure, key);

    /// <summary>
    /// A call with no args binds to the overload above, so this one only runs when format arguments
    /// are given.
    /// </summary>
    public static Snackbar Add(this ISnackbar snackbar, MessageDef def, Severity severity, params object[] args)
        => snackbar.Add(Msg.Get(def, args), severity);
}
