/*
 * Shows one log entry in a MudBlazor dialog, building the whole UI in C# render-tree code.
 * OnParametersSet copies the Log parameter into _log, which every render method and CopyAllAsync
 * read; when it is null the dialog body is empty and only the close button appears. Short fields
 * appear as label/value grid items. Message, exception and properties appear as read-only text
 * boxes, each with its own copy button. All copying goes through the browser clipboard via JS
 * interop, and a snackbar reports empty text, success or failure.
 */
using Syrilix.ERP.Models.Log;
using Syrilix.Shared.Messages;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Text;

namespace Syrilix.ERP.Desk.Components.Pages.SystemConfig;

public class LogDetailsDialog : ComponentBase
{
    /// <summary>
    /// Supplied by the hosting MudDialog; Close depends on it being set.
    /// </summary>
    [CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
    
    [Parameter]
    public LogItem? Log { get; set; }
    
    /// <summary>
    /// Snapshot of Log taken during parameter setting, so rendering and copying work from the same
    /// entry.
    /// </summary>
    private LogItem? _log;
    
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    
    /// <summary>
    /// Runs whenever the parent passes parameters, so passing a different Log replaces the
    /// displayed entry on the next render.
    /// </summary>
    protected override void OnParametersSet()
    {
        _log = Log;
    }
    
    private void Close() => MudDialog.Close();
    
    /// <summary>
    /// Exact, case-sensitive match on the level text, so "error" in lower case falls through to
    /// Color.Default.
    /// </summary>
    internal static Color GetLevelColor(string level) => level switch
    {
        "Error" or "Critical" => Color.Error,
        "Warning" => Color.Warning,
        "Information" => Color.Info,
        _ => Color.Default
    };
    
    private async Task CopyToClipboardAsync(string? text, string successMessage)
    {
        // Whitespace-only or null text shows an info message and never reaches the browser.
        if (string.IsNullOrWhiteSpace(text))
        {
            Snackbar.Add(Err.Ui.ClipboardNoContent, Severity.Info);
            return;
        }
        
        try
        {
            // Awaiting the interop call lets a rejected clipboard write, such as a denied
            // permission, surface as an exception caught below.
            await JSRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
            Snackbar.Add(successMessage, Severity.Success);
        }
        catch
        {
            // The bare catch turns any interop failure into an error snackbar instead of letting
            // it escape the click handler.
            Snackbar.Add(Err.Ui.ClipboardAccessFailed, Severity.Error);
        }
    }
    
    /// <summary>
    /// Produces a plain-text report with the same fields, order and "-" placeholders as the
    /// on-screen layout.
    /// </summary>
    private async Task CopyAllAsync()
    {
        if (_log is null) return;
        
        var sb = new StringBuilder();
        sb.AppendLine("=== REGISTRO DE AUDITORÍA / LOG ===");
        sb.AppendLine($"ID: {_log.LogId}");
        sb.AppendLine($"Nivel: {_log.Level}");
        // In a custom format string, '/' and ':' are replaced by the current culture's date and
        // time separators.
        sb.AppendLine($"Fecha: {_log.CreatedAt:dd/MM/yyyy HH:mm:ss}");
        sb.AppendLine($"Categoría: {_log.Category ?? "-"}");
        
        // For example, name "ana" with id 5 gives "ana (5)", no name with id 5 gives "5", and
        // neither gives "-"; a name without an id gives "ana ()".
        var userDisplay = string.IsNullOrEmpty(_log.UserName) 
            ? (_log.UserId.HasValue ? _log.UserId.ToString() : "-") 
            : $"{_log.UserName} ({_log.UserId})";
        sb.AppendLine($"Usuario: {userDisplay}");
        
        sb.AppendLine($"IP: {_log.IpAddress ?? "-"}");
        sb.AppendLine($"Método: {_log.RequestMethod ?? "-"}");
        sb.AppendLine($"Ruta: {_log.RequestPath ?? "-"}");
        sb.AppendLine($"Origen: {_log.Source ?? "-"}");
        sb.AppendLine();
        sb.AppendLine("--- MENSAJE ---");
        // The message line is always written; the exception and property sections below appear
        // only when they have content.
        sb.AppendLine(_log.Message);
        
        if (!string.IsNullOrEmpty(_log.Exception))
        {
            sb.AppendLine();
            sb.AppendLine("--- EXCEPCIÓN ---");
            sb.AppendLine(_log.Exception);
        }
        
        if (!string.IsNullOrEmpty(_log.Properties))
        {
            sb.AppendLine();
            sb.AppendLine("--- PROPIEDADES ---");
            sb.AppendLine(_log.Properties);
        }
        
        await CopyToClipboardAsync(sb.ToString(), "Detalle del log copiado al portapapeles");
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The dialog's body and button row are passed to MudDialog as RenderFragment parameters
        // pointing at the methods below.
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderContent);
        builder.AddAttribute(2, "DialogActions", (RenderFragment)RenderActions);
        builder.CloseComponent();
    }
    
    private void RenderContent(RenderTreeBuilder builder)
    {
        if (_log is null) return;
        
        builder.OpenComponent<MudGrid>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderGridItems);
        builder.CloseComponent();
    }
    
    private void RenderGridItems(RenderTreeBuilder builder)
    {
        // This repeats the guard in RenderContent because the fragment can be invoked on its own.
        if (_log is null) return;
        
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudText>(0);
            item.AddComponentParameter(1, "Typo", Typo.h6);
            item.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Información del Log")));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        
        var userDisplay = string.IsNullOrEmpty(_log.UserName)
            ? (_log.UserId.HasValue ? _log.UserId.ToString() : "-")
            : $"{_log.UserName} ({_log.UserId})";
        
        // Each field gets a distinct outer sequence number, and RenderField wraps it in a region
        // so its inner numbering can restart at 0.
        RenderField(builder, 10, "ID:", TextValue(_log.LogId));
        RenderField(builder, 11, "Nivel:", LevelChip(_log.Level));
        RenderField(builder, 12, "Fecha:", TextValue(_log.CreatedAt.ToString("dd/MM/yyyy HH:mm:ss")));
        RenderField(builder, 13, "Categoría:", TextValue(_log.Category ?? "-"));
        RenderField(builder, 14, "Usuario:", TextValue(userDisplay));
        RenderField(builder, 15, "IP:", TextValue(_log.IpAddress ?? "-"));
        RenderField(builder, 16, "Método:", TextValue(_log.RequestMethod ?? "-"));
        RenderField(builder, 17, "Ruta:", TextValue(_log.RequestPath ?? "-"), halfWidth: false);
        RenderField(builder, 18, "Origen:", TextValue(_log.Source ?? "-"), halfWidth: false);
        
        // The last argument sets the text box height in lines: 3 for the message, 10 for the
        // exception, 5 for properties.
        RenderTextBlock(builder, 20, "Mensaje:", "Copiar mensaje", _log.Message, "Mensaje copiado al portapapeles", 3);
        
        if (!string.IsNullOrEmpty(_log.Exception))
        {
            RenderTextBlock(builder, 21, "Excepción:", "Copiar excepción", _log.Exception, "Excepción copiada al portapapeles", 10);
        }
        
        if (!string.IsNullOrEmpty(_log.Properties))
        {
            RenderTextBlock(builder, 22, "Propiedades:", "Copiar propiedades", _log.Properties, "Propiedades copiadas al portapapeles", 5);
        }
    }
    
    /// <summary>
    /// Uses sequence numbers sequence to sequence+3, so callers must leave four numbers free;
    /// RenderTextBlock passes 2 and continues at 6.
    /// </summary>
    private static void RenderLabel(RenderTreeBuilder builder, int sequence, string label)
    {
        builder.OpenComponent<MudText>(sequence);
        builder.AddComponentParameter(sequence + 1, "Typo", Typo.body2);
        builder.AddComponentParameter(sequence + 2, "Class", "font-weight-bold");
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
        builder.CloseComponent();
    }
    
    /// <summary>
    /// With halfWidth, md=6 lets two fields share a row on medium and wider screens. Ruta and
    /// Origen pass false so long paths get the full row.
    /// </summary>
    private static void RenderField(RenderTreeBuilder builder, int sequence, string label, RenderFragment value, bool halfWidth = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        if (halfWidth)
        {
            builder.AddComponentParameter(2, "md", 6);
        }
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
        {
            RenderLabel(item, 0, label);
            // Number 4 follows the 0–3 range that RenderLabel used inside this item.
            item.AddContent(4, value);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
    
    /// <summary>
    /// Takes object so the id and the strings can share one helper; AddContent renders the value as
    /// text.
    /// </summary>
    private static RenderFragment TextValue(object? value) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(text => text.AddContent(0, value)));
        builder.CloseComponent();
    };
    
    private RenderFragment LevelChip(string level) => builder =>
    {
        builder.OpenComponent<MudChip<string>>(0);
        builder.AddComponentParameter(1, "Size", Size.Small);
        builder.AddComponentParameter(2, "Color", GetLevelColor(level));
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, level)));
        builder.CloseComponent();
    };
    
    /// <summary>
    /// The value is captured by the copy button's closure, so the button copies exactly the text
    /// shown in the box beside it.
    /// </summary>
    private void RenderTextBlock(RenderTreeBuilder builder, int sequence, string label, string copyTitle, string? value, string copiedMessage, int lines)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenElement(0, "div");
            item.AddAttribute(1, "class", "d-flex justify-space-between align-center mb-1");
            RenderLabel(item, 2, label);
            item.OpenComponent<MudIconButton>(6);
            item.AddComponentParameter(7, "Icon", Icons.Material.Filled.ContentCopy);
            item.AddComponentParameter(8, "Size", Size.Small);
            item.AddComponentParameter(9, "title", copyTitle);
            // Creating the callback with this as receiver makes the component re-render after the
            // async copy completes.
            item.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyToClipboardAsync(value, copiedMessage)));
            item.CloseComponent();
            item.CloseElement();
            
            item.OpenComponent<MudTextField<string>>(11);
            item.AddComponentParameter(12, "Value", value);
            item.AddComponentParameter(13, "ReadOnly", true);
            item.AddComponentParameter(14, "Lines", lines);
            item.AddComponentParameter(15, "Variant", Variant.Outlined);
            item.AddComponentParameter(16, "Margin", Margin.Dense);
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
    
    private void RenderActions(RenderTreeBuilder builder)
    {
        if (_log is not null)
        {
            builder.OpenComponent<MudButton>(0);
            builder.AddComponentParameter(1, "StartIcon", Icons.Material.Filled.ContentCopy);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Variant", Variant.Outlined);
            builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyAllAsync));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Copiar todo")));
            builder.CloseComponent();
        }
        
        // Numbering from 10 keeps the close button's sequence numbers stable whether or not the
        // copy button above was rendered.
        builder.OpenComponent<MudButton>(10);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(button => button.AddContent(0, "Cerrar")));
        builder.CloseComponent();
    }
}
