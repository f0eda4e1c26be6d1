/*
 * Renders a MudBlazor dialog, built by hand-written render-tree code rather than markup, that
 * creates a new city or edits an existing one. On initialization it loads the state lookup list
 * and, when CityId is set, fetches that city and copies its fields into _city, which the form
 * fields read from and write back to. Save validates the MudForm captured by reference, then calls
 * update or create depending on CityId, reports the outcome in a snackbar and closes the dialog
 * with an Ok result on success. Save and Cancel are wired to both the action buttons and the
 * HotkeyHandler.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Cities;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.City;


public class CityFormDialog : ComponentBase
{
	/// <summary>
	/// Supplied by the hosting dialog; Cancel and Close on it end this dialog.
	/// </summary>
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
	/// <summary>
	/// Null means create mode. A value means edit mode, which makes initialization load the city,
	/// makes Save call update instead of create, and picks the success message.
	/// </summary>
	[Parameter] public Guid? CityId { get; set; }

	[Inject] private IAdminCityClient CityService { get; set; } = default!;
	[Inject] private IAdminStateClient StateClient { get; set; } = default!;

	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IImpersonationService ImpersonationService { get; set; } = default!;
	[Inject] private IAuthStateService AuthStateService { get; set; } = default!;
	
	/// <summary>
	/// Set by the reference capture in RenderDialogContent once the form renders; Save dereferences
	/// it with the null-forgiving operator.
	/// </summary>
	private MudForm? _form;
	private bool _isValid = true;
	private string[] _errors = Array.Empty<string>();

	/// <summary>
	/// Blocks a second Save while one is in flight, such as a double click or hotkey plus click. It
	/// also disables the save button and swaps its label for a spinner.
	/// </summary>
	private bool _isSaving;
	/// <summary>
	/// New cities start active; in edit mode LoadCity replaces the whole object.
	/// </summary>
	private SaveCityRequest _city = new() { Active = true };

	private List<LookupItemDTO> _states = new();
	/// <summary>
	/// States load before the city, so a failed state lookup still lets the city load.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await LoadDropdowns();
		if (CityId.HasValue)
		{
			await LoadCity();
		}
	}

	private async Task LoadDropdowns()
	{
		try
		{
			var s = await StateClient.GetStateLookupAsync(new LookupRequest(), 0);
			
			// A failed or empty response leaves _states empty with no message; only an exception
			// shows a snackbar.
			if (s is { Status: true, Data: not null })
				_states = s.Data.ToList();
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar datos", ex.Message);
		}
	}
	private async Task LoadCity()
	{
		try
		{
			// CityId is known to be non-null here because OnInitializedAsync calls this only when
			// HasValue.
			var response = await CityService.GetCityAsync(CityId!.Value);
			
			if (response is { Status: true, Data: not null})
			{
				var city = response.Data;
				
				// Copies only the four editable fields into a fresh request, so edits never touch
				// the response object.
				_city = new SaveCityRequest
				{
					CityId = city.CityId,
					Name = city.Name,
					StateId = city.StateId,
					Active = city.Active
				};
			}
			else
			{
				// Message fallback: Error.ErrorMessage if present, else Message if not blank, else
				// the fixed text.
				Snackbar.Add(response.Error?.ErrorMessage 
				             ?? (string.IsNullOrWhiteSpace(response.Message) ? "No se pudo cargar la ciudad." : response.Message),
					Severity.Error);
				// With no city to edit, the dialog closes immediately.
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}
	private async Task Save()
	{
		if (_isSaving) return;
		// Runs every field's validators, including the Required flags and the province check that
		// rejects Guid.Empty.
		await _form!.ValidateAsync();
		// Returns before _isSaving is set, so an invalid form never shows the spinner.
		if (_form.IsValid is false) return;
		
		_isSaving = true;
		// Forces a render so the disabled button and spinner appear before the network call is
		// awaited.
		StateHasChanged();
		
		try
		{
			ServiceResponse<SaveCityResponse> response;
			if (CityId.HasValue)
			{
				response = await CityService.UpdateCityAsync(CityId.Value, _city);
			}
			else
			{
				response = await CityService.CreateCityAsync(_city);
			}

			if (response.Status)
			{
				Snackbar.Add(
					CityId.HasValue ? "Ciudad actualizada correctamente" : "Ciudad creada correctamente",
					Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs after success, failure or exception, so the button is always re-enabled if the
			// dialog stays open.
			_isSaving = false;
			StateHasChanged();
		}
	}
	private async Task Cancel()
	{
		MudDialog.Cancel();
		// Awaits a completed task only so the method matches the Func<Task> that the buttons and
		// hotkeys expect.
		await Task.CompletedTask;
	}

	/// <summary>
	/// Wraps the content and actions in MudDialog; each fragment numbers its own render-tree
	/// sequence from zero.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudBlazor.MudDialog>(0);
		builder.AddComponentParameter(1, "DialogContent", (RenderFragment)RenderDialogContent);
		builder.AddComponentParameter(2, "DialogActions", (RenderFragment)RenderDialogActions);
		builder.CloseComponent();
	}

	private void RenderDialogContent(RenderTreeBuilder builder)
	{
		// Passes the same Save and Cancel delegates as the buttons, so keyboard shortcuts follow
		// the same guard and validation path.
		builder.OpenComponent<HotkeyHandler>(0);
		builder.AddComponentParameter(1, "OnSave", (Func<Task>)Save);
		builder.AddComponentParameter(2, "OnCancel", (Func<Task>)Cancel);
		builder.CloseComponent();

		builder.OpenComponent<MudForm>(3);
		builder.AddComponentParameter(4, "IsValid", _isValid);
		// These callbacks copy the form's validity and errors back into the fields, imitating
		// two-way binding.
		builder.AddComponentParameter(5, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
		builder.AddComponentParameter(6, "Errors", _errors);
		builder.AddComponentParameter(7, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
		builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderFormFields);
		builder.AddComponentReferenceCapture(9, reference => _form = (MudForm)reference);
		builder.CloseComponent();
	}

	private void RenderFormFields(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudTextField<string>>(0);
		builder.AddComponentParameter(1, "Label", "Nombre");
		builder.AddComponentParameter(2, "Variant", Variant.Outlined);
		builder.AddComponentParameter(3, "Required", true);
		builder.AddComponentParameter(4, "RequiredError", Msg.Get(Err.Validation.NameRequired));
		builder.AddComponentParameter(5, "Class", "mt-4");
		builder.AddComponentParameter(6, "Margin", Margin.Dense);
		builder.AddComponentParameter(7, "Value", _city.Name);
		builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _city.Name = value));
		builder.CloseComponent();

		builder.OpenComponent<MudSelect<Guid>>(9);
		builder.AddComponentParameter(10, "Label", "Provincia");
		builder.AddComponentParameter(11, "Variant", Variant.Outlined);
		builder.AddComponentParameter(12, "Required", true);
		builder.AddComponentParameter(13, "RequiredError", Msg.Get(Err.Validation.ProvinceRequired));
		// A select left at Guid.Empty fails validation with the province-required message.
		builder.AddComponentParameter(27, "Validation", new Func<Guid, string?>(id => id == Guid.Empty ? Msg.Get(Err.Validation.ProvinceRequired) : null));
		builder.AddComponentParameter(14, "MaxHeight", 400);
		// Shows the name for the selected id; an id missing from _states, for example after a
		// failed lookup, shows as empty text.
		builder.AddComponentParameter(15, "ToStringFunc", new Func<Guid, string>(state =>
			_states.FirstOrDefault(s => s.AsGuid() == state)?.Name ?? string.Empty));
		builder.AddComponentParameter(16, "Class", "mt-4");
		builder.AddComponentParameter(17, "Margin", Margin.Dense);
		builder.AddComponentParameter(18, "Value", _city.StateId);
		builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<Guid>(this, value => _city.StateId = value));
		builder.AddComponentParameter(20, "ChildContent", (RenderFragment)RenderStateOptions);
		builder.CloseComponent();

		builder.OpenComponent<MudSwitch<bool>>(21);
		builder.AddComponentParameter(22, "Label", "Activo");
		// Re-evaluated on each render, so the switch turns the success color as soon as Active
		// becomes true.
		builder.AddComponentParameter(23, "Color", _city.Active ? Color.Success : Color.Default);
		builder.AddComponentParameter(24, "Class", "mt-4");
		builder.AddComponentParameter(25, "Value", _city.Active);
		builder.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => _city.Active = value));
		builder.CloseComponent();
	}

	private void RenderStateOptions(RenderTreeBuilder builder)
	{
		// One option per loaded state, keyed by the state's Guid; an empty list yields a select
		// with no options.
		foreach (var state in _states)
		{
			builder.OpenComponent<MudSelectItem<Guid>>(0);
			builder.AddComponentParameter(1, "Value", state.AsGuid());
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, state.Name)));
			builder.CloseComponent();
		}
	}

	private void RenderDialogActions(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)Cancel));
		builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Cancelar")));
		builder.CloseComponent();

		builder.OpenComponent<MudButton>(3);
		builder.AddComponentParameter(4, "Color", Color.Primary);
		builder.AddComponentParameter(5, "Variant", Variant.Filled);
		builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (Func<Task>)Save));
		// Re-read on each render, so the button stays disabled from the StateHasChanged in Save
		// until the one in finally.
		builder.AddComponentParameter(7, "Disabled", _isSaving);
		builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderSaveButtonContent);
		builder.CloseComponent();
	}

	private void RenderSaveButtonContent(RenderTreeBuilder builder)
	{
		// While saving, shows a small indeterminate spinner beside "Guardando..."; otherwise only
		// the "Guardar" label.
		if (_isSaving)
		{
			builder.OpenComponent<MudProgressCircular>(0);
			builder.AddComponentParameter(1, "Class", "ms-n1");
			builder.AddComponentParameter(2, "Size", Size.Small);
			builder.AddComponentParameter(3, "Indeterminate", true);
			builder.CloseComponent();

			builder.OpenComponent<MudText>(4);
			builder.AddComponentParameter(5, "Class", "ms-2");
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Guardando...")));
			builder.CloseComponent();
		}
		else
		{
			builder.OpenComponent<MudText>(7);
			builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Guardar")));
			builder.CloseComponent();
		}
	}
}
