/*
 * Shows a dialog for creating or editing a product's lot and expiration entry and saves it through
 * the expiration service. On start, the ProductId and Lot parameters choose the mode: with both,
 * the existing entry is fetched and copied into the form; with only a product, that product is
 * preset. The render tree binds each field back into one shared SaveExpirationRequest, plus a
 * separate nullable date. Save validates the captured MudForm, copies the date into the request,
 * sends it, and closes the dialog with an Ok(true) result on success.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

public class ExpirationFormDialog : ComponentBase
{
	private MudForm _form = default!;
	private bool _isValid = true;
	private bool _isSaving = false;
	private string[] _errors = Array.Empty<string>();
	/// <summary>
	/// Request that every input writes into directly; a new entry starts active with quantity 0,
	/// and LoadExpiration replaces the whole object when editing.
	/// </summary>
	private SaveExpirationRequest _expiration = new()
	{
                Inactive = false,
		Quantity = 0
	};
        
        /// <summary>
        /// Held apart from the request so the date picker can bind a nullable value; Save copies it
        /// into the request only after checking it is set.
        /// </summary>
        private DateTime? _expirationDate;

        [CascadingParameter]
        private IMudDialogInstance MudDialog { get; set; } = default!;

        [Parameter] public Guid? ProductId { get; set; }
        [Parameter] public string? Lot { get; set; }

        [Inject] private IProductExpirationService ExpirationService { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;

        /// <summary>
        /// Edit mode needs a non-empty Lot; a whitespace-only Lot still counts as non-empty here,
        /// and LoadExpiration trims it before searching.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
                if (ProductId.HasValue && !string.IsNullOrEmpty(Lot))
                {
                        await LoadExpiration();
                }
                else if (ProductId.HasValue)
                {
                        _expiration.ProductId = ProductId.Value;
                }
        }

        /// <summary>
        /// Searches by product and trimmed lot, including inactive entries, up to 1000 results,
        /// then takes the first result whose trimmed lot equals the search ignoring case. Example:
        /// Lot " ab12 " becomes "ab12" and matches a stored "AB12 ". If nothing matches or the call
        /// fails, the form keeps its default values.
        /// </summary>
        private async Task LoadExpiration()
        {
                try
                {
                        var cleanLot = Lot?.Trim();
                        var request = new SearchExpirationRequest
                        {
                                ProductId = ProductId,
                                Lot = cleanLot,
                                PageIndex = 0,
                                PageSize = 1000,
                                IncludeInactive = true
                        };

                        var response = await ExpirationService.SearchExpirationsAsync(request);
                        
                        if (response?.Status == true && response.Data != null)
                        {
                                // Hacemos el match de forma local case-insensitive y culture-insensitive
                                var exp = response.Data.Items?.FirstOrDefault(e => 
                                    string.Equals(e.Lot?.Trim(), cleanLot, StringComparison.OrdinalIgnoreCase));
                                    
                                if (exp != null)
                                {
                                        _expiration = new SaveExpirationRequest
                                        {
                                                ProductId = exp.ProductId,
                                                Lot = exp.Lot,
                                                ExpirationDate = exp.ExpirationDate,
                                                Quantity = exp.Quantity,
                                                Inactive = exp.Inactive
                                        };
                                        _expirationDate = exp.ExpirationDate;
                                }
                        }
                }
                catch (Exception ex)
                {
                        // The error is shown but not rethrown, so the dialog stays open for input.
                        Snackbar.Add($"Error loading batch/expiration: {ex.Message}", Severity.Error);
                }
        }

	/// <summary>
	/// Runs from both the Save button and the hotkey handler, so the _isSaving guard stops a second
	/// save while the first is still waiting on the service.
	/// </summary>
	private async Task Save()
	{
		if (_isSaving) return;
		await _form.ValidateAsync();
		if (!_form.IsValid)
		{
			return;
		}

                if (_expirationDate == null)
                {
                        Snackbar.Add("La fecha de vencimiento es requerida", Severity.Error);
                        return;
                }

		_isSaving = true;
                _expiration.ExpirationDate = _expirationDate.Value;
		// Re-renders before the await so the button shows its disabled, spinning state during the
		// request.
		StateHasChanged();

		try
		{
			var response = await ExpirationService.SaveAsync(_expiration);

			if (response.Status)
			{
				// Uses the same test as OnInitializedAsync to choose the "updated" or "created"
				// message.
				Snackbar.Add(ProductId.HasValue && !string.IsNullOrEmpty(Lot) ? "Lote/vencimiento actualizado correctamente" : "Lote/vencimiento creado correctamente", Severity.Success);
				// The caller gets true only on success; on failure the dialog stays open so the
				// input can be corrected.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar el lote/vencimiento", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs after both success and failure, so the button is enabled again whenever the
			// dialog stays open.
			_isSaving = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Returns a Task only so it matches the Func&lt;Task&gt; and EventCallback signatures used in
	/// the render tree.
	/// </summary>
	private async Task Cancel()
	{
		MudDialog.Cancel();
		await Task.CompletedTask;
	}

	/// <summary>
	/// The render tree is built by hand, so each sequence number must stay fixed and unique for its
	/// position, or Blazor's diffing will mix up components between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
		{
			content.OpenComponent<HotkeyHandler>(2);
			// Gives the hotkey handler the same Save and Cancel callbacks that the buttons use.
			content.AddComponentParameter(3, "OnSave", new Func<Task>(Save));
			content.AddComponentParameter(4, "OnCancel", new Func<Task>(Cancel));
			content.CloseComponent();

			content.OpenComponent<MudForm>(5);
			content.AddComponentParameter(6, "IsValid", _isValid);
			// Feeds validity and error changes reported by the form back into these fields.
			content.AddComponentParameter(7, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
			content.AddComponentParameter(8, "Errors", _errors);
			content.AddComponentParameter(9, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
			content.AddAttribute(10, "ChildContent", (RenderFragment)(fields =>
			{
				fields.OpenComponent<ProductAutocomplete>(11);
				fields.AddComponentParameter(12, "SelectedProductId", (Guid?)_expiration.ProductId);
				// The request's product id is a non-nullable Guid, so clearing the selection
				// stores Guid.Empty.
				fields.AddComponentParameter(13, "SelectedProductIdChanged", EventCallback.Factory.Create<Guid?>(this, id => _expiration.ProductId = id ?? Guid.Empty));
				fields.AddComponentParameter(14, "Label", "Producto");
				fields.AddComponentParameter(15, "Variant", Variant.Outlined);
				fields.AddComponentParameter(16, "Required", true);
				fields.AddComponentParameter(17, "RequiredError", Msg.Get(Err.Validation.ProductRequired));
				fields.AddComponentParameter(18, "OnlyActive", true);
				// A product passed in by the caller is fixed and cannot be changed here.
				fields.AddComponentParameter(19, "Disabled", ProductId.HasValue);
				fields.AddComponentParameter(20, "Style", "min-width: 100%; width: 100%;");
				fields.AddComponentParameter(21, "Class", "mt-4");
				fields.AddComponentParameter(22, "Margin", Margin.Dense);
				fields.CloseComponent();

				fields.OpenComponent<MudTextField<string>>(23);
				fields.AddComponentParameter(24, "Label", "Lote");
				fields.AddComponentParameter(25, "Variant", Variant.Outlined);
				fields.AddComponentParameter(26, "Required", true);
				fields.AddComponentParameter(27, "RequiredError", Msg.Get(Err.Validation.FieldRequired, "El lote"));
				// The lot cannot be edited once it came in as a parameter, since it is the key
				// used to find the entry.
				fields.AddComponentParameter(28, "Disabled", !string.IsNullOrEmpty(Lot));
				fields.AddComponentParameter(29, "Class", "mt-4");
				fields.AddComponentParameter(30, "Margin", Margin.Dense);
				fields.AddComponentParameter(31, "Value", _expiration.Lot);
				fields.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _expiration.Lot = value));
				fields.CloseComponent();

				fields.OpenComponent<MudDatePicker>(33);
				fields.AddComponentParameter(34, "Label", "Fecha de Vencimiento");
				fields.AddComponentParameter(35, "Variant", Variant.Outlined);
				fields.AddComponentParameter(36, "Required", true);
				fields.AddComponentParameter(37, "Class", "mt-4");
				fields.AddComponentParameter(38, "Margin", Margin.Dense);
				fields.AddComponentParameter(39, "Date", _expirationDate);
				fields.AddComponentParameter(40, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => _expirationDate = value));
				fields.CloseComponent();

				fields.OpenComponent<MudNumericField<decimal>>(41);
				fields.AddComponentParameter(42, "Label", "Cantidad");
				fields.AddComponentParameter(43, "Variant", Variant.Outlined);
				fields.AddComponentParameter(44, "Required", true);
				fields.AddComponentParameter(45, "RequiredError", Msg.Get(Err.Validation.FieldRequiredFem, "La cantidad"));
				// The numeric field does not accept quantities below zero.
				fields.AddComponentParameter(46, "Min", 0m);
				fields.AddComponentParameter(47, "Class", "mt-4");
				fields.AddComponentParameter(48, "Margin", Margin.Dense);
				fields.AddComponentParameter(49, "Value", _expiration.Quantity);
				fields.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<decimal>(this, value => _expiration.Quantity = value));
				fields.CloseComponent();

				fields.OpenComponent<MudSwitch<bool>>(51);
				fields.AddComponentParameter(52, "Label", "Inactivo");
				// Turns red while the entry is marked inactive.
				fields.AddComponentParameter(53, "Color", _expiration.Inactive ? Color.Error : Color.Default);
				fields.AddComponentParameter(54, "Class", "mt-4");
				fields.AddComponentParameter(55, "Value", _expiration.Inactive);
				fields.AddComponentParameter(56, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _expiration.Inactive = value));
				fields.CloseComponent();
			}));
			// Stores the MudForm instance so Save can call ValidateAsync and read IsValid.
			content.AddComponentReferenceCapture(57, reference => _form = (MudForm)reference);
			content.CloseComponent();
		}));
		builder.AddAttribute(58, "DialogActions", (RenderFragment)(actions =>
		{
			actions.OpenComponent<MudButton>(59);
			actions.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(61, "ChildContent", (RenderFragment)(text => text.AddContent(62, "Cancelar")));
			actions.CloseComponent();

			actions.OpenComponent<MudButton>(63);
			actions.AddComponentParameter(64, "Color", Color.Primary);
			actions.AddComponentParameter(65, "Variant", Variant.Filled);
			actions.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
			// Disabled during a save so a click cannot start a second one.
			actions.AddComponentParameter(67, "Disabled", _isSaving);
			actions.AddAttribute(68, "ChildContent", (RenderFragment)(label =>
			{
				// Shows a spinner with "Guardando..." while saving, otherwise "Guardar".
				if (_isSaving)
				{
					label.OpenComponent<MudProgressCircular>(69);
					label.AddComponentParameter(70, "Class", "ms-n1");
					label.AddComponentParameter(71, "Size", Size.Small);
					label.AddComponentParameter(72, "Indeterminate", true);
					label.CloseComponent();

					label.OpenComponent<MudText>(73);
					label.AddComponentParameter(74, "Class", "ms-2");
					label.AddAttribute(75, "ChildContent", (RenderFragment)(text => text.AddContent(76, "Guardando...")));
					label.CloseComponent();
				}
				else
				{
					label.OpenComponent<MudText>(77);
					label.AddAttribute(78, "ChildContent", (RenderFragment)(text => text.AddContent(79, "Guardar")));
					label.CloseComponent();
				}
			}));
			actions.CloseComponent();
		}));
		builder.CloseComponent();
	}
}
