/*
 * Shows a dialog that creates or edits a warehouse, with the whole UI built in code through
 * RenderTreeBuilder. When WarehouseId is set, OnInitializedAsync loads the stored record into
 * _warehouse; otherwise the form starts from the field defaults. Every input writes straight into
 * _warehouse through value and ValueChanged callbacks, so the render methods, Save and
 * GeocodeAddress all share that one object. Save validates through the captured MudForm, then
 * calls update or create and closes the dialog with an Ok result on success. The _isSaving and
 * _isGeocoding flags drive spinners and disabled buttons while those calls run.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syrilix.ERP.Client.Services.Security;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;

public class WarehouseFormDialog : ComponentBase
{
	/// <summary>
	/// Cascaded by the hosting dialog. Cancel on it ends the dialog after a failed load or on the
	/// Cancel action, and Close ends it after a successful save.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	/// <summary>
	/// Null puts the dialog in create mode. A value puts it in edit mode for loading, for the
	/// choice of service call in Save and for the success message.
	/// </summary>
	[Parameter] public Guid? WarehouseId { get; set; }

	[Inject] private IWarehouseService WarehouseService { get; set; } = null!;
	[Inject] private IQueryService QueryService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IImpersonationService ImpersonationService { get; set; } = null!;
	[Inject] private IAuthStateService AuthStateService { get; set; } = null!;

	/// <summary>
	/// Assigned by the reference capture in RenderDialogContent, so it stays null until the form
	/// has rendered once. Save depends on it being set.
	/// </summary>
	private MudForm _form = null!;
	/// <summary>
	/// _isValid and _errors are two-way bound to the MudForm. Save checks _form.IsValid after
	/// validating rather than reading these fields.
	/// </summary>
	private bool _isValid = true;
	private string[] _errors = Array.Empty<string>();
	/// <summary>
	/// Guards Save against re-entry and disables the Save button while a request is in flight.
	/// </summary>
	private bool _isSaving;
	private bool _isGeocoding;

	/// <summary>
	/// Defaults for create mode. LoadWarehouse replaces the whole object in edit mode, so these
	/// values only apply to new warehouses.
	/// </summary>
	private SaveWarehouseRequest _warehouse = new()
	{
		Active = true,
		IsMain = false,
		LocationType = Deposito
	};

	/// <summary>
	/// Stored values for the location type options. Deposito is also the fallback when a loaded
	/// record has no type. Only Deposito shows a different label ("Depósito"); Local and Otro
	/// display their stored value.
	/// </summary>
	private const string Deposito = "Deposito";
	private const string Local = "Local";
	private const string Otro = "Otro";

	protected override async Task OnInitializedAsync()
	{
		if (WarehouseId.HasValue)
		{
			await LoadWarehouse();
		}
	}

	private async Task LoadWarehouse()
	{
		try
		{
			// The null-forgiving access holds because this is only reached when
			// WarehouseId.HasValue.
			var response = await WarehouseService.GetWarehouseAsync(WarehouseId!.Value);

			if (response is { Status: true, Data: not null })
			{
				var data = response.Data;
				// Copies the loaded data into a fresh request, including RowVersion, so the later
				// update sends back the version that was read.
				_warehouse = new SaveWarehouseRequest
				{
					WarehouseId = data.WarehouseId,
					Name = data.Name,
					Address = data.Address,
					Phone = data.Phone,
					Email = data.Email,
					CityId = data.CityId,
					StateId = data.StateId,
					IsMain = data.IsMain,
					LocationType = data.LocationType ?? Deposito,
					Active = data.Active,
					Latitude = data.Latitude,
					Longitude = data.Longitude,
					RowVersion = data.RowVersion
				};
			}
			else
			{
				// The message comes from Error.ErrorMessage first, then from Message if it is not
				// blank, then from the fixed text. The dialog then closes so no empty edit form is
				// left open.
				Snackbar.Add(response!.Error?.ErrorMessage ?? (string.IsNullOrWhiteSpace(response!.Message) ? "No se pudo cargar el depósito." : response!.Message), Severity.Error);
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			// A thrown exception also closes the dialog. The exception text is passed as an extra
			// argument to the shared status message.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private async Task Save()
	{
		// Needed because the HotkeyHandler also calls Save, and that path does not go through the
		// disabled Save button.
		if (_isSaving)
			return;

		// Runs every field validator so that IsValid reflects the current values, including
		// required fields the user never touched.
		await _form.ValidateAsync();

		if (!_form.IsValid)
			return;

		// Set the flag and re-render before the await, so the spinner and the disabled button show
		// while the call runs.
		_isSaving = true;
		StateHasChanged();

		try
		{
			ServiceResponse<SaveWarehouseResponse> response;

			if (WarehouseId.HasValue)
			{
				// Update
				response = await WarehouseService.UpdateAsync(WarehouseId.Value, _warehouse);
			}
			else
			{
				// Create
				response = await WarehouseService.CreateAsync(_warehouse);
			}

			if (response.Status)
			{
				Snackbar.Add(WarehouseId.HasValue ? "Depósito actualizado correctamente" : "Depósito creado correctamente", Severity.Success);
				// DialogResult.Ok(true) lets the caller tell a completed save apart from a cancel.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				// On failure the dialog stays open with the entered data so the user can correct
				// it and try again.
				Snackbar.Add(response.Error!.ErrorMessage!, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Always resets, whether the call succeeded, failed or threw, so the Save button
			// becomes usable again.
			_isSaving = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// The city list depends on the state, so changing the state clears the city to Guid.Empty.
	/// That value also serves as "none" for StateId and CityId.
	/// </summary>
	private Task OnStateChanged()
	{
		_warehouse.CityId = Guid.Empty;
		return Task.CompletedTask;
	}

	private async Task GeocodeAddress()
	{
		// Only the address is checked here. City and state are sent as they are and may still be
		// Guid.Empty.
		if (string.IsNullOrWhiteSpace(_warehouse.Address))
		{
			Snackbar.Add("Debe ingresar una dirección antes de buscar las coordenadas.", Severity.Warning);
			return;
		}

		_isGeocoding = true;
		StateHasChanged();

		try
		{
			var request = new GeocodeAddressRequest
			{
				Address = _warehouse.Address,
				CityId = _warehouse.CityId,
				StateId = _warehouse.StateId
			};

			var response = await WarehouseService.GeocodeAddressAsync(request);

			if (response.Status && response.Data != null)
			{
				// Overwrites any coordinates already typed in; the numeric fields re-render with
				// the new values.
				_warehouse.Latitude = response.Data.Latitude;
				_warehouse.Longitude = response.Data.Longitude;
				Snackbar.Add("Coordenadas encontradas y aplicadas.", Severity.Success);
			}
			else
			{
				// On failure the message falls back to the fixed text when the service gives no
				// ErrorMessage.
				Snackbar.Add(response.Error!.ErrorMessage ?? "No se pudieron encontrar las coordenadas.", Severity.Warning);
			}
		}
		catch (Exception ex)
		{
			// The shared action-error message gets the action name and the exception text as
			// arguments.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "geolocalizar", ex.Message);
		}
		finally
		{
			_isGeocoding = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Returns Task so it can be used both as the Func&lt;Task&gt; for HotkeyHandler and as the
	/// Cancel button callback.
	/// </summary>
	private async Task Cancel()
	{
		MudDialog.Cancel();
		await Task.CompletedTask;
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The root MudDialog receives two fragments, one for the body and one for the action
		// buttons.
		builder.OpenComponent<MudDialog>(0);
		builder.AddAttribute(1, "DialogContent", (RenderFragment)RenderDialogContent);
		builder.AddAttribute(2, "DialogActions", (RenderFragment)RenderDialogActions);
		builder.CloseComponent();
	}

	private void RenderDialogContent(RenderTreeBuilder builder)
	{
		// Hands Save and Cancel to HotkeyHandler as its OnSave and OnCancel callbacks.
		builder.OpenComponent<HotkeyHandler>(0);
		builder.AddComponentParameter(1, "OnSave", (Func<Task>)Save);
		builder.AddComponentParameter(2, "OnCancel", (Func<Task>)Cancel);
		builder.CloseComponent();

		// Sequence numbers here continue after the handler's 0–2, so each attribute keeps a fixed
		// position.
		builder.OpenComponent<MudForm>(3);
		builder.AddComponentParameter(4, "IsValid", _isValid);
		builder.AddComponentParameter(5, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
		builder.AddComponentParameter(6, "Errors", _errors);
		builder.AddComponentParameter(7, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(form =>
		{
			form.OpenComponent<MudGrid>(0);
			form.AddAttribute(1, "ChildContent", (RenderFragment)RenderFields);
			form.CloseComponent();
		}));
		builder.AddComponentReferenceCapture(9, value => _form = (MudForm)value);
		builder.CloseComponent();
	}

	private void RenderFields(RenderTreeBuilder builder)
	{
		// Items are spaced ten sequence numbers apart because RenderItem uses sequence through
		// sequence + 4. The Name item passes a null sm, so it spans the full width at every size.
		RenderItem(builder, 0, null, null, field => RenderTextField(field, "Nombre", Msg.Get(Err.Validation.NameRequired), Icons.Material.Filled.Edit, _warehouse.Name, value => _warehouse.Name = value));
		RenderItem(builder, 10, 6, null, field => RenderTextField(field, "Dirección", Msg.Get(Err.Validation.AddressRequired), Icons.Material.Filled.Home, _warehouse.Address, value => _warehouse.Address = value));
		RenderItem(builder, 20, 6, null, field => RenderTextField(field, "Teléfono", Msg.Get(Err.Validation.PhoneRequired), Icons.Material.Filled.Phone, _warehouse.Phone, value => _warehouse.Phone = value));
		RenderItem(builder, 30, 6, null, field => RenderTextField(field, "Email", Msg.Get(Err.Validation.EmailRequired), Icons.Material.Filled.Email, _warehouse.Email, value => _warehouse.Email = value));
		RenderItem(builder, 40, 6, null, RenderLocationTypeSelect);
		RenderItem(builder, 50, 6, null, RenderStateAutocomplete);
		RenderItem(builder, 60, 6, null, RenderCityAutocomplete);
		// At sm and above, latitude (5), longitude (5) and the geocode button (2) fill one
		// 12-column row.
		RenderItem(builder, 70, 5, null, field => RenderCoordinateField(field, "Latitud", -90d, 90d, _warehouse.Latitude, value => _warehouse.Latitude = value));
		RenderItem(builder, 80, 5, null, field => RenderCoordinateField(field, "Longitud", -180d, 180d, _warehouse.Longitude, value => _warehouse.Longitude = value));
		RenderItem(builder, 90, 2, "d-flex align-center justify-center", RenderGeocodeButton);
		RenderItem(builder, 100, 6, "d-flex align-center", toggle => RenderToggle(toggle, "Depósito Principal", "Usar por defecto en el sistema", _warehouse.IsMain, value => _warehouse.IsMain = value));
		RenderItem(builder, 110, 6, "d-flex align-center", toggle => RenderToggle(toggle, "Estado", "Habilita o deshabilita el depósito", _warehouse.Active, value => _warehouse.Active = value));
	}

	/// <summary>
	/// Always sets xs to 12. sm and Class are added only when given, but their offsets stay fixed.
	/// For example, sequence 90 gives MudItem 90, xs 91, sm 92, Class 93 and ChildContent 94.
	/// </summary>
	private static void RenderItem(RenderTreeBuilder builder, int sequence, int? sm, string? cssClass, RenderFragment content)
	{
		builder.OpenComponent<MudItem>(sequence);
		builder.AddComponentParameter(sequence + 1, "xs", 12);
		if (sm.HasValue)
		{
			builder.AddComponentParameter(sequence + 2, "sm", sm.Value);
		}
		if (cssClass != null)
		{
			builder.AddComponentParameter(sequence + 3, "Class", cssClass);
		}
		builder.AddAttribute(sequence + 4, "ChildContent", content);
		builder.CloseComponent();
	}

	/// <summary>
	/// Every text field built here is required and shows the given RequiredError. The setter runs
	/// as an EventCallback bound to this component, so this component re-renders after each change.
	/// </summary>
	private void RenderTextField(RenderTreeBuilder builder, string label, string requiredError, string icon, string value, Action<string> setValue)
	{
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", label);
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Required", true);
		builder.AddComponentParameter(4, "RequiredError", requiredError);
		builder.AddComponentParameter(5, "Adornment", Adornment.Start);
		builder.AddComponentParameter(6, "AdornmentIcon", icon);
		builder.AddComponentParameter(7, "Class", "mb-3");
		builder.AddComponentParameter(8, "Margin", Margin.Dense);
		builder.AddComponentParameter(9, "Value", value);
		builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
		builder.CloseComponent();
	}

	/// <summary>
	/// Min and Max are cast to double? to match the field's generic type. The ranges passed in are
	/// -90 to 90 for latitude and -180 to 180 for longitude, and F6 shows six decimals.
	/// </summary>
	private void RenderCoordinateField(RenderTreeBuilder builder, string label, double min, double max, double? value, Action<double?> setValue)
	{
		builder.OpenComponent<MudNumericField<double?>>(0);
		builder.AddComponentParameter(1, "Label", label);
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Adornment", Adornment.Start);
		builder.AddComponentParameter(4, "AdornmentIcon", Icons.Material.Filled.LocationOn);
		builder.AddComponentParameter(5, "Class", "mb-3");
		builder.AddComponentParameter(6, "Margin", Margin.Dense);
		builder.AddComponentParameter(7, "Format", "F6");
		builder.AddComponentParameter(8, "Min", (double?)min);
		builder.AddComponentParameter(9, "Max", (double?)max);
		builder.AddComponentParameter(10, "Value", value);
		builder.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<double?>(this, setValue));
		builder.CloseComponent();
	}

	private void RenderLocationTypeSelect(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudSelect<string>>(0);
		builder.AddComponentParameter(1, "Label", "Tipo de Ubicación");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Required", true);
		builder.AddComponentParameter(4, "RequiredError", Msg.Get(Err.Validation.FieldRequired, "El tipo"));
		builder.AddComponentParameter(5, "Adornment", Adornment.Start);
		builder.AddComponentParameter(6, "AdornmentIcon", Icons.Material.Filled.Category);
		builder.AddComponentParameter(7, "Class", "mb-3");
		builder.AddComponentParameter(8, "Margin", Margin.Dense);
		builder.AddComponentParameter(9, "Value", _warehouse.LocationType);
		builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _warehouse.LocationType = value));
		// The three options map stored values to display text through RenderSelectItem, at
		// sequences 0, 10 and 20.
		builder.AddAttribute(11, "ChildContent", (RenderFragment)(options =>
		{
			RenderSelectItem(options, 0, Deposito, "Depósito");
			RenderSelectItem(options, 10, Local, Local);
			RenderSelectItem(options, 20, Otro, Otro);
		}));
		builder.CloseComponent();
	}

	private static void RenderSelectItem(RenderTreeBuilder builder, int sequence, string value, string text)
	{
		// Uses sequence, sequence + 1 and sequence + 2, which fits inside the gap of ten between
		// the options.
		builder.OpenComponent<MudSelectItem<string>>(sequence);
		builder.AddComponentParameter(sequence + 1, "Value", value);
		builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
		builder.CloseComponent();
	}

	private void RenderStateAutocomplete(RenderTreeBuilder builder)
	{
		builder.OpenComponent<StateAutocomplete>(0);
		builder.AddComponentParameter(1, "SelectedStateId", _warehouse.StateId);
		builder.AddComponentParameter(2, "SelectedStateIdChanged", EventCallback.Factory.Create<Guid?>(this, async (Guid? id) =>
		{
			// Clearing the state maps null to Guid.Empty. OnStateChanged then resets the city,
			// which also disables the city field on the next render.
			_warehouse.StateId = id ?? Guid.Empty;
			await OnStateChanged();
		}));
		builder.AddComponentParameter(3, "Label", "Provincia");
		builder.AddComponentParameter(4, "Variant", Variant.Outlined);
		builder.AddComponentParameter(5, "Required", true);
		builder.AddComponentParameter(6, "RequiredError", Msg.Get(Err.Validation.ProvinceRequired));
		builder.AddComponentParameter(7, "Class", "mb-3");
		builder.AddComponentParameter(8, "Margin", (Margin?)Margin.Dense);
		builder.CloseComponent();
	}

	private void RenderCityAutocomplete(RenderTreeBuilder builder)
	{
		builder.OpenComponent<CityAutocomplete>(0);
		builder.AddComponentParameter(1, "SelectedCityId", _warehouse.CityId);
		// Passes StateId along so the city lookup is limited to the chosen state. A cleared
		// selection becomes Guid.Empty.
		builder.AddComponentParameter(2, "SelectedCityIdChanged", EventCallback.Factory.Create<Guid?>(this, (Guid? id) => { _warehouse.CityId = id ?? Guid.Empty; }));
		builder.AddComponentParameter(3, "StateId", _warehouse.StateId);
		builder.AddComponentParameter(4, "Label", "Ciudad");
		builder.AddComponentParameter(5, "Variant", Variant.Outlined);
		builder.AddComponentParameter(6, "Required", true);
		builder.AddComponentParameter(7, "RequiredError", Msg.Get(Err.Validation.CityRequired));
		builder.AddComponentParameter(8, "Class", "mb-3");
		// The city stays disabled until a state has been chosen.
		builder.AddComponentParameter(9, "Disabled", _warehouse.StateId == Guid.Empty);
		builder.AddComponentParameter(10, "Margin", (Margin?)Margin.Dense);
		builder.CloseComponent();
	}

	private void RenderGeocodeButton(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "Color", Color.Info);
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "StartIcon", Icons.Material.Filled.Search);
		// Disabled while a lookup runs, and its content switches from the "Buscar" label to a
		// small spinner.
		builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, GeocodeAddress));
		builder.AddComponentParameter(5, "Disabled", _isGeocoding);
		builder.AddComponentParameter(6, "Class", "mb-3 w-100");
		builder.AddComponentParameter(7, "Style", "height: 40px;");
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			if (_isGeocoding)
			{
				content.OpenComponent<MudProgressCircular>(0);
				content.AddComponentParameter(1, "Size", Size.Small);
				content.AddComponentParameter(2, "Indeterminate", true);
				content.CloseComponent();
			}
			else
			{
				content.AddMarkupContent(3, "<span>Buscar</span>");
			}
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Lays out the title and description stacked on the left, with the switch on the right, inside
	/// a bordered box that uses the theme's background and line colours.
	/// </summary>
	private void RenderToggle(RenderTreeBuilder builder, string title, string description, bool value, Action<bool> setValue)
	{
		builder.OpenElement(0, "div");
		builder.AddAttribute(1, "class", "d-flex align-center justify-between pa-2 rounded-lg w-100");
		builder.AddAttribute(2, "style", "background: var(--mud-palette-background); border: 1px solid var(--mud-palette-lines-default);");

		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "d-flex flex-column");

		builder.OpenComponent<MudText>(5);
		builder.AddComponentParameter(6, "Typo", Typo.body2);
		builder.AddComponentParameter(7, "Class", "font-weight-medium");
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
		builder.CloseComponent();

		builder.OpenComponent<MudText>(9);
		builder.AddComponentParameter(10, "Typo", Typo.caption);
		builder.AddComponentParameter(11, "Class", "mud-text-secondary");
		builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(0, description)));
		builder.CloseComponent();

		builder.CloseElement();

		builder.OpenComponent<MudSwitch<bool>>(13);
		builder.AddComponentParameter(14, "Value", value);
		builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
		builder.AddComponentParameter(16, "Color", Color.Success);
		builder.CloseComponent();

		builder.CloseElement();
	}

	/// <summary>
	/// Cancel and Save buttons. While _isSaving is true, Save is disabled and shows a spinner with
	/// "Guardando...". Otherwise it shows "Guardar".
	/// </summary>
	private void RenderDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(3);
		builder.AddComponentParameter(4, "Color", Color.Primary);
		builder.AddComponentParameter(5, "Variant", Variant.Filled);
		builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
		builder.AddComponentParameter(7, "Disabled", _isSaving);
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			if (_isSaving)
			{
				content.OpenComponent<MudProgressCircular>(0);
				content.AddComponentParameter(1, "Class", "ms-n1");
				content.AddComponentParameter(2, "Size", Size.Small);
				content.AddComponentParameter(3, "Indeterminate", true);
				content.CloseComponent();

				content.OpenComponent<MudText>(4);
				content.AddComponentParameter(5, "Class", "ms-2");
				content.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardando...")));
				content.CloseComponent();
			}
			else
			{
				content.OpenComponent<MudText>(7);
				content.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Guardar")));
				content.CloseComponent();
			}
		}));
		builder.CloseComponent();
	}
}
