/*
 * Shows a MudBlazor dialog for creating or editing an IVA configuration record, held in one
 * SaveIvaRequest (_iva) that every form field reads from and writes back to. With an IvaId,
 * initialization loads the stored record into _iva and the ID field is locked. Without one, _iva
 * keeps its defaults. Save validates through the captured MudForm reference, then calls update or
 * create and closes the dialog with Ok(true) when the response succeeds. The HotkeyHandler and the
 * two action buttons share the same Save and Cancel delegates, so keyboard and mouse follow one
 * path, and _isSaving blocks overlapping saves.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Ivas;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Iva;

public class IvaFormDialog : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it is null until the first render; Save
    /// dereferences it with ! on that assumption.
    /// </summary>
    private MudForm? _form;
    /// <summary>
    /// True only while a save request is in flight: Save returns early, the Save button is disabled
    /// and shows a spinner instead of its label.
    /// </summary>
    private bool _isSaving;

    /// <summary>
    /// Cascaded from the enclosing dialog; LoadIva uses ?. on it while Save and Cancel use !, so
    /// those two expect to run inside a dialog.
    /// </summary>
    [CascadingParameter]
    private IMudDialogInstance? MudDialog { get; set; }

    /// <summary>
    /// Null means create mode; a value means edit mode, which triggers loading, disables the ID
    /// field and is the id passed to UpdateIvaAsync.
    /// </summary>
    [Parameter]
    public int? IvaId { get; set; }

    [Inject]
    private IAdminIvaClient IvaService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    /// <summary>
    /// Only edit mode loads; in create mode the field-initialized defaults of _iva are shown as
    /// they are.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (IvaId.HasValue)
        {
            await LoadIva();
        }
    }

    /// <summary>
    /// Copies the fetched record into a fresh request marked IsEdit; a failed status or any
    /// exception shows an error and cancels the dialog, so an unloaded edit form is never left
    /// open.
    /// </summary>
    private async Task LoadIva()
    {
        try
        {
            var response = await IvaService.GetIvaAsync(IvaId!.Value);

            if (response.Status)
            {
                var iva = response.Data!;
                _iva = new SaveIvaRequest
                {
                    IvaId = iva.IvaId,
                    Name = iva.Name,
                    Client = iva.Client,
                    Provider = iva.Provider,
                    Active = iva.Active,
                    IsEdit = true
                };
            }
            else
            {
                Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
                MudDialog?.Cancel();
            }
        }
        catch (Exception ex)
        {
            // Passes the action description and the exception message along with the error key so
            // the snackbar text names what failed.
            Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar configuración de IVA", ex.Message);
            MudDialog?.Cancel();
        }
    }

    /// <summary>
    /// Order matters: the re-entry guard, then validation, then raising the flag and re-rendering
    /// before the await, so a second click or hotkey during the request returns at the guard.
    /// </summary>
    private async Task Save()
    {
        if (_isSaving) return;
        // Runs validation on the Required fields; _form.IsValid is read only after it completes.
        await _form!.ValidateAsync();

        if (!_form.IsValid)
        {
            return;
        }

        _isSaving = true;
        // Re-renders immediately so the button is disabled and the spinner appears before the
        // network call starts.
        StateHasChanged();

        try
        {
            ServiceResponse<SaveIvaResponse>? response;

            // Chosen by the IvaId parameter, not by _iva.IsEdit; for example IvaId = 5 calls
            // UpdateIvaAsync(5, _iva) even though _iva.IvaId is also 5.
            if (IvaId.HasValue)
            {
                response = await IvaService.UpdateIvaAsync(IvaId.Value, _iva);
            }
            else
            {
                response = await IvaService.CreateIvaAsync(_iva);
            }

            if (response.Status)
            {
                Snackbar.Add(
                    IvaId.HasValue ? "Configuración de IVA actualizada correctamente" : "Configuración de IVA creada correctamente",
                    Severity.Success
                );
                // The caller awaiting the dialog result receives Ok(true) only on a successful
                // save.
                MudDialog!.Close(DialogResult.Ok(true));
            }
            else
            {
                // The dialog stays open on a failed response so the user can correct the data and
                // retry.
                Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
        }
        finally
        {
            // Runs on success, failure and exception alike, so the Save button is never left
            // disabled.
            _isSaving = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Returns a Task so the same method fits both the HotkeyHandler Func&lt;Task&gt; parameter and
    /// the button EventCallback.
    /// </summary>
    private async Task Cancel()
    {
        MudDialog!.Cancel();

        await Task.CompletedTask;
    }

    /// <summary>
    /// Hand-built render tree; each sequence number is a fixed literal per call site so Blazor can
    /// diff renders, and gaps between them are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<HotkeyHandler>(2);
            content.AddComponentParameter(3, "OnSave", (Func<Task>)Save);
            content.AddComponentParameter(4, "OnCancel", (Func<Task>)Cancel);
            content.CloseComponent();

            content.OpenComponent<MudForm>(6);
            // IsValid and Errors are two-way bound into _isValid and _errors through their Changed
            // callbacks.
            content.AddComponentParameter(7, "IsValid", _isValid);
            content.AddComponentParameter(8, "IsValidChanged",
                EventCallback.Factory.Create<bool>(this, value => _isValid = value));
            content.AddComponentParameter(9, "Errors", _errors);
            content.AddComponentParameter(10, "ErrorsChanged",
                EventCallback.Factory.Create<string[]>(this, value => _errors = value));
            content.AddAttribute(11, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<MudNumericField<int>>(12);
                form.AddComponentParameter(13, "Label", "Código ID");
                form.AddComponentParameter(14, "Variant", Variant.Outlined);
                form.AddComponentParameter(15, "Required", true);
                form.AddComponentParameter(16, "RequiredError", Msg.Get(Err.Validation.FieldRequired, "El Código ID"));
                // Editing locks the ID because the update call targets IvaId, not the value typed
                // here.
                form.AddComponentParameter(17, "Disabled", IvaId.HasValue);
                form.AddComponentParameter(18, "Class", "mt-4");
                form.AddComponentParameter(19, "Margin", Margin.Dense);
                form.AddComponentParameter(20, "HideSpinButtons", true);
                // Each Value/ValueChanged pair writes edits straight into _iva, which is what Save
                // sends.
                form.AddComponentParameter(21, "Value", _iva.IvaId);
                form.AddComponentParameter(22, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _iva.IvaId = value));
                form.CloseComponent();

                form.OpenComponent<MudTextField<string>>(24);
                form.AddComponentParameter(25, "Label", "Nombre / Tasa");
                form.AddComponentParameter(26, "Variant", Variant.Outlined);
                form.AddComponentParameter(27, "Required", true);
                form.AddComponentParameter(28, "RequiredError", Msg.Get(Err.Validation.NameRequired));
                form.AddComponentParameter(29, "Class", "mt-4");
                form.AddComponentParameter(30, "Margin", Margin.Dense);
                form.AddComponentParameter(31, "Value", _iva.Name);
                form.AddComponentParameter(32, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _iva.Name = value));
                form.CloseComponent();

                form.OpenElement(34, "div");
                form.AddAttribute(35, "class", "d-flex gap-4 mt-4");

                form.OpenComponent<MudSwitch<bool>>(36);
                form.AddComponentParameter(37, "Label", "Venta (Clientes)");
                form.AddComponentParameter(38, "Color", Color.Primary);
                form.AddComponentParameter(39, "Value", _iva.Client);
                form.AddComponentParameter(40, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _iva.Client = value));
                form.CloseComponent();

                form.OpenComponent<MudSwitch<bool>>(42);
                form.AddComponentParameter(43, "Label", "Compra (Proveedores)");
                form.AddComponentParameter(44, "Color", Color.Secondary);
                form.AddComponentParameter(45, "Value", _iva.Provider);
                form.AddComponentParameter(46, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _iva.Provider = value));
                form.CloseComponent();

                form.OpenComponent<MudSwitch<bool>>(48);
                form.AddComponentParameter(49, "Label", "Activo");
                form.AddComponentParameter(50, "Color", Color.Success);
                form.AddComponentParameter(51, "Value", _iva.Active);
                form.AddComponentParameter(52, "ValueChanged",
                    EventCallback.Factory.Create<bool>(this, value => _iva.Active = value));
                form.CloseComponent();

                form.CloseElement();
            }));
            // Captures the MudForm instance into _form for validation in Save.
            content.AddComponentReferenceCapture(53, value => _form = (MudForm)value);
            content.CloseComponent();
        }));
        builder.AddAttribute(54, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(55);
            actions.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(57, "ChildContent", (RenderFragment)(text => text.AddContent(58, "Cancelar")));
            actions.CloseComponent();

            actions.OpenComponent<MudButton>(60);
            actions.AddComponentParameter(61, "Color", Color.Primary);
            actions.AddComponentParameter(62, "Variant", Variant.Filled);
            actions.AddComponentParameter(63, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
            // Disabled while saving, in addition to the guard in Save.
            actions.AddComponentParameter(64, "Disabled", _isSaving);
            actions.AddAttribute(65, "ChildContent", (RenderFragment)(buttonContent =>
            {
                // While saving, the spinner and "Guardando..." replace the label, and the early
                // return skips the "Guardar" text.
                if (_isSaving)
                {
                    buttonContent.OpenComponent<MudProgressCircular>(66);
                    buttonContent.AddComponentParameter(67, "Class", "ms-n1");
                    buttonContent.AddComponentParameter(68, "Size", Size.Small);
                    buttonContent.AddComponentParameter(69, "Indeterminate", true);
                    buttonContent.CloseComponent();

                    buttonContent.OpenComponent<MudText>(71);
                    buttonContent.AddComponentParameter(72, "Class", "ms-2");
                    buttonContent.AddAttribute(73, "ChildContent", (RenderFragment)(text => text.AddContent(74, "Guardando...")));
                    buttonContent.CloseComponent();
                    return;
                }

                buttonContent.OpenComponent<MudText>(75);
                buttonContent.AddAttribute(76, "ChildContent", (RenderFragment)(text => text.AddContent(77, "Guardar")));
                buttonContent.CloseComponent();
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private bool _isValid = true;
    private string[] _errors = [];
    /// <summary>
    /// A new record starts active and enabled for both sales (Client) and purchases (Provider);
    /// IsEdit stays false unless LoadIva replaces this object.
    /// </summary>
    private SaveIvaRequest _iva = new()
    {
        Active = true,
        Client = true,
        Provider = true,
        IsEdit = false
    };
}
