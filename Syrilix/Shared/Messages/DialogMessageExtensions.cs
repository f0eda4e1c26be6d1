using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Threading.Tasks;

namespace Syrilix.Shared.Messages;

/// <summary>
/// Extension methods on <see cref="IDialogService"/> that resolve <see cref="Err.Dialog.BtnConfirm"/>
/// / <see cref="Err.Dialog.BtnCancel"/> / <see cref="Err.Dialog.BtnDelete"/> defaults when the caller
/// doesn't override them. Lives here (in the UI project) rather than on <c>Err.Dialog</c>
/// itself, so message defs stay representation-agnostic.
/// </summary>
public static class DialogMessageExtensions
{
    /// <summary>
    /// A null def stays null instead of getting a localized default, so the library decides what to
    /// do with a missing button text.
    /// </summary>
    private static string? GetOptional(MessageDef? def) => def is { } d ? Msg.Get(d) : null;

    public static Task<bool?> ShowMessageBoxAsync(this IDialogService dialogService,
        MessageDef title, string message,
        MessageDef? yesText = null, MessageDef? noText = null, MessageDef? cancelText = null,
        DialogOptions? options = null)
        => dialogService.ShowMessageBoxAsync(Msg.Get(title), message, GetOptional(yesText), GetOptional(noText), GetOptional(cancelText), options);

    /// <summary>
    /// Unlike ConfirmAsync, these overloads fill in no button defaults.
    /// </summary>
    public static Task<bool?> ShowMessageBoxAsync(this IDialogService dialogService,
        MessageDef title, MessageDef message,
        MessageDef? yesText = null, MessageDef? noText = null, MessageDef? cancelText = null,
        DialogOptions? options = null)
        => dialogService.ShowMessageBoxAsync(Msg.Get(title), Msg.Get(message), GetOptional(yesText), GetOptional(noText), GetOptional(cancelText), options);

    /// <summary>
    /// Blazor renders a MarkupString as HTML rather than escaped text.
    /// </summary>
    public static Task<bool?> ShowMessageBoxAsync(this IDialogService dialogService,
        MessageDef title, MarkupString markupMessage,
        MessageDef? yesText = null, MessageDef? noText = null, MessageDef? cancelText = null,
        DialogOptions? options = null)
        => dialogService.ShowMessageBoxAsync(Msg.Get(title), markupMessage, GetOptional(yesText), GetOptional(noText), GetOptional(cancelText), options);

    /// <summary>
    /// Shows Yes/Cancel with localized defaults
    /// (<see cref="Err.Dialog.BtnConfirm"/> / <see cref="Err.Dialog.BtnCancel"/>).
    /// </summary>
    public static async Task<bool> ConfirmAsync(this IDialogService dialogService,
        MessageDef title, string message,
        MessageDef? yesText = null, MessageDef? cancelText = null, DialogOptions? options = null)
    {
        // Passing null for the "no" text leaves only confirm and cancel buttons, each with a
        // localized default when the caller gives none.
        bool? result = await dialogService.ShowMessageBoxAsync(
            Msg.Get(title), message,
            Msg.Get(yesText ?? Err.Dialog.BtnConfirm),
            null,
            Msg.Get(cancelText ?? Err.Dialog.BtnCancel),
            options);
        // A null result (cancel or dismiss) becomes false, so only an explicit confirm returns
        // true.
        return result.GetValueOrDefault();
    }

    /// <summary>
    /// Shows a destructive confirmation: Delete / Cancel with localized defaults.
    /// </summary>
    public static Task<bool> ConfirmDeleteAsync(this IDialogService dialogService,
        MessageDef title, string message, DialogOptions? options = null)
        => dialogService.ConfirmAsync(title, message, Err.Dialog.BtnDelete, Err.Dialog.BtnCancel, options);
}
