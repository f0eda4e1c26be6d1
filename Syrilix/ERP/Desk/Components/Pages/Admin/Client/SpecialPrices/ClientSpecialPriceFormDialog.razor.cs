/*
 * Shows a dialog form that creates or edits a client's special price for a product and saves it
 * through IClientSpecialPriceService. OnInitialized fills a SaveClientSpecialPriceRequest from the
 * incoming Item in edit mode, or from ClientId with Active set in create mode. BuildRenderTree
 * binds each input to that request or to _validUntilDate and captures the MudForm that Submit
 * validates. Submit runs from the Save button or the HotkeyHandler save action; it calls update or
 * create, shows a snackbar and, on success, closes the dialog. The shared _processing and _success
 * flags disable Save while a call runs or the form is invalid.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.ERP.Models.Admin;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Client.SpecialPrices;

public class ClientSpecialPriceFormDialog : ComponentBase
{
    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog; Submit closes through it and Cancel cancels
    /// through it.
    /// </summary>
    [CascadingParameter]
    private MudBlazor.IMudDialogInstance MudDialog { get; set; } = default!;
    /// <summary>
    /// When set, the dialog runs in edit mode and this summary seeds the request; when null, a new
    /// price is created.
    /// </summary>
    [Parameter]
    public ClientSpecialPriceSummaryDto? Item { get; set; }
    /// <summary>
    /// Read only in create mode to preselect the client; null becomes Guid.Empty, which the client
    /// picker shows as no selection.
    /// </summary>
    [Parameter] public Guid? ClientId { get; set; }
    [Inject]
    private IClientSpecialPriceService ClientSpecialPriceService { get; set; } = default!;
    [Inject]
    private MudBlazor.ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// Assigned by the component reference capture during rendering and used by Submit to run
    /// validation.
    /// </summary>
    private MudBlazor.MudForm _form = default!;
    private SaveClientSpecialPriceRequest _model = new();
    /// <summary>
    /// Kept apart from _model and copied into ValidUntil only when Submit runs.
    /// </summary>
    private DateTime? _validUntilDate;
    /// <summary>
    /// Mirrors the form's IsValid through two-way binding and, with _processing, decides whether
    /// Save is enabled.
    /// </summary>
    private bool _success;
    private string[] _errors = [];
    /// <summary>
    /// True while a save call is in flight; Submit returns early while it is set, so a repeated
    /// click or hotkey during a save does nothing.
    /// </summary>
    private bool _processing;
    /// <summary>
    /// Set only when Item was supplied; it chooses update over create in Submit and locks the
    /// client and product pickers.
    /// </summary>
    private bool _isEdit;

    protected override void OnInitialized()
    {
        // Edit mode copies every field of the summary, including Id, which the update call later
        // needs.
        if (Item is not null)
        {
            _isEdit = true;
            _model = new SaveClientSpecialPriceRequest
            {
                Id = Item.Id,
                ClientId = Item.ClientId,
                ProductId = Item.ProductId,
                Price = Item.Price,
                ValidUntil = Item.ValidUntil,
                Active = Item.Active,
            };
            _validUntilDate = Item.ValidUntil;
        }
        else
        {
            // Create mode leaves Id, ProductId and Price at their defaults and starts the price as
            // active.
            _model = new SaveClientSpecialPriceRequest
            {
                ClientId = ClientId ?? Guid.Empty,
                Active = true,
            };
        }
    }

    private async Task Submit()
    {
        if (_processing) return;
        // Validation runs before anything is sent; an invalid form ends the method without setting
        // _processing.
        await _form.ValidateAsync();
        if (!_form.IsValid) return;

        _processing = true;
        try
        {
            // The picker's value becomes the request's expiry here; a cleared picker sends null.
            _model.ValidUntil = _validUntilDate;
            ServiceResponse<SaveClientSpecialPriceResponse> response;

            if (_isEdit)
            {
                // Id was set from Item in OnInitialized, the only path that also sets _isEdit.
                response = await ClientSpecialPriceService.UpdateSpecialPriceAsync(
                    _model.Id!.Value, _model);
            }
            else
            {
                response = await ClientSpecialPriceService.CreateSpecialPriceAsync(_model);
            }

            // On success the dialog closes with Ok(true) so the caller can tell a save happened;
            // on failure it stays open showing the service's error message, or a generic text when
            // none is given.
            if (response.Status)
            {
                Snackbar.Add("Precio especial guardado correctamente", MudBlazor.Severity.Success);
                MudDialog.Close(MudBlazor.DialogResult.Ok(true));
            }
            else
            {
                Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar", MudBlazor.Severity.Error);
            }
        }
        finally
        {
            // Runs even if the service call throws, so the guard and the Save button are released
            // again.
            _processing = false;
        }
    }

    /// <summary>
    /// Returns a completed task so the method fits the Func&lt;Task&gt; expected by HotkeyHandler
    /// and the Cancel button.
    /// </summary>
    private Task Cancel()
    {
        MudDialog.Cancel();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sequence numbers are fixed constants so Blazor's diffing can match elements between renders;
    /// keep them unique and ascending when editing this tree.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            // HotkeyHandler gets Submit and Cancel, so keyboard saving passes through the same
            // guard and validation as the Save button.
            content.OpenComponent<HotkeyHandler>(2);
            content.AddComponentParameter(3, "OnSave", new Func<Task>(Submit));
            content.AddComponentParameter(4, "OnCancel", new Func<Task>(Cancel));
            content.CloseComponent();
            content.AddMarkupContent(5, "\r\n\t\t");

            content.OpenComponent<MudBlazor.MudForm>(6);
            content.AddComponentParameter(7, "Model", (object)_model);
            content.AddComponentParameter(8, "IsValid", _success);
            // The form reports validity back into _success, which re-renders the dialog actions.
            content.AddComponentParameter(9, "IsValidChanged",
                EventCallback.Factory.Create<bool>(this, value => _success = value));
            content.AddComponentParameter(10, "Errors", _errors);
            content.AddComponentParameter(11, "ErrorsChanged",
                EventCallback.Factory.Create<string[]>(this, value => _errors = value));
            content.AddAttribute(12, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<MudGrid>(13);
                form.AddAttribute(14, "ChildContent", (RenderFragment)(grid =>
                {
                    grid.OpenComponent<MudItem>(15);
                    grid.AddComponentParameter(16, "xs", 12);
                    grid.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<ClientAutocomplete>(18);
                        item.AddComponentParameter(19, "Label", "Cliente");
                        // The pickers are disabled in edit mode, so an existing price keeps its
                        // client and product.
                        item.AddComponentParameter(20, "Disabled", _isEdit);
                        // Guid.Empty means no selection: it is passed as null, and a null coming
                        // back is stored as Guid.Empty. For example, clearing the client sets
                        // ClientId to Guid.Empty, and the next render passes null.
                        item.AddComponentParameter(21, "SelectedClientId", _model.ClientId == Guid.Empty ? null : _model.ClientId);
                        item.AddComponentParameter(22, "SelectedClientIdChanged",
                            EventCallback.Factory.Create<Guid?>(this, value => _model.ClientId = value ?? Guid.Empty));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(23, "\r\n\t\t\t\t");

                    grid.OpenComponent<MudItem>(24);
                    grid.AddComponentParameter(25, "xs", 12);
                    grid.AddAttribute(26, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<ProductAutocomplete>(27);
                        item.AddComponentParameter(28, "Label", "Producto");
                        item.AddComponentParameter(29, "Disabled", _isEdit);
                        // Same mapping as the client picker; in create mode it starts as null
                        // because ProductId is never set.
                        item.AddComponentParameter(30, "SelectedProductId", _model.ProductId == Guid.Empty ? null : _model.ProductId);
                        item.AddComponentParameter(31, "SelectedProductIdChanged",
                            EventCallback.Factory.Create<Guid?>(this, value => _model.ProductId = value ?? Guid.Empty));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(32, "\r\n\t\t\t\t");

                    grid.OpenComponent<MudItem>(33);
                    grid.AddComponentParameter(34, "xs", 6);
                    grid.AddAttribute(35, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudNumericField<decimal>>(36);
                        item.AddComponentParameter(37, "Label", "Precio Especial");
                        // Required with a minimum of 0.01 and shown with two decimals through the
                        // N2 format.
                        item.AddComponentParameter(38, "Min", 0.01m);
                        item.AddComponentParameter(39, "Required", true);
                        item.AddComponentParameter(40, "RequiredError", Msg.Get(Err.Validation.PriceRequired));
                        item.AddComponentParameter(41, "Format", "N2");
                        item.AddComponentParameter(42, "Variant", Variant.Outlined);
                        item.AddComponentParameter(43, "Margin", Margin.Dense);
                        item.AddComponentParameter(44, "Value", _model.Price);
                        item.AddComponentParameter(45, "ValueChanged",
                            EventCallback.Factory.Create<decimal>(this, value => _model.Price = value));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(46, "\r\n\t\t\t\t");

                    grid.OpenComponent<MudItem>(47);
                    grid.AddComponentParameter(48, "xs", 6);
                    grid.AddAttribute(49, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudDatePicker>(50);
                        item.AddComponentParameter(51, "Label", "Válido Hasta");
                        item.AddComponentParameter(52, "Clearable", true);
                        item.AddComponentParameter(53, "Placeholder", "Sin vencimiento");
                        item.AddComponentParameter(54, "Variant", Variant.Outlined);
                        item.AddComponentParameter(55, "Margin", Margin.Dense);
                        // Bound to _validUntilDate rather than the request; Clearable lets the
                        // user remove the expiry, leaving null.
                        item.AddComponentParameter(56, "Date", _validUntilDate);
                        item.AddComponentParameter(57, "DateChanged",
                            EventCallback.Factory.Create<DateTime?>(this, value => _validUntilDate = value));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                    grid.AddMarkupContent(58, "\r\n\t\t\t\t");

                    grid.OpenComponent<MudItem>(59);
                    grid.AddComponentParameter(60, "xs", 12);
                    grid.AddAttribute(61, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudSwitch<bool>>(62);
                        item.AddComponentParameter(63, "Label", "Activo");
                        item.AddComponentParameter(64, "Color", Color.Success);
                        item.AddComponentParameter(65, "Value", _model.Active);
                        item.AddComponentParameter(66, "ValueChanged",
                            EventCallback.Factory.Create<bool>(this, value => _model.Active = value));
                        item.CloseComponent();
                    }));
                    grid.CloseComponent();
                }));
                form.CloseComponent();
            }));
            // Stores the rendered MudForm in _form, which Submit relies on for ValidateAsync and
            // IsValid.
            content.AddComponentReferenceCapture(67, value => _form = (MudBlazor.MudForm)value);
            content.CloseComponent();
        }));
        builder.AddAttribute(68, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(69);
            actions.AddComponentParameter(70, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(Cancel)));
            actions.AddAttribute(71, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(72, "Cancelar");
            }));
            actions.CloseComponent();
            actions.AddMarkupContent(73, "\r\n\t\t");

            actions.OpenComponent<MudButton>(74);
            actions.AddComponentParameter(75, "Color", Color.Primary);
            actions.AddComponentParameter(76, "Variant", Variant.Filled);
            actions.AddComponentParameter(77, "OnClick",
                EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(Submit)));
            // Save is disabled while a save runs or the form is invalid; Submit rechecks both
            // because the hotkey path does not go through this button.
            actions.AddComponentParameter(78, "Disabled", _processing || !_success);
            actions.AddAttribute(79, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(80, "Guardar");
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
