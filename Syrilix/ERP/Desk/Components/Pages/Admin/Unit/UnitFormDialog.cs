using Syrilix.Admin.Models.Units;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
namespace Syrilix.ERP.Desk.Components.Pages.Admin.Unit
{
	/// <summary>
	/// Dialog for creating or editing one unit of measure. With UnitId set it loads that unit and
	/// saves through update; without it, it saves through create. On success it closes with a
	/// lookup item so the opener can use the saved unit.
	/// </summary>
	public class UnitFormDialog : ComponentBase
	{
		[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Null means create mode. A value makes OnInitializedAsync load the unit and makes Save
		/// call the update endpoint with this id.
		/// </summary>
		[Parameter] public Guid? UnitId { get; set; }

		[Inject] private IAdminUnitClient UnitService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;

		[Inject] private IImpersonationService ImpersonationService { get; set; } = null!;
		[Inject] private IAuthStateService AuthStateService { get; set; } = null!;

		/// <summary>
		/// Assigned by the reference capture in BuildDialogContent during rendering, so Save relies
		/// on the form having rendered before it runs.
		/// </summary>
		private MudForm _form = null!;
		private bool _isValid = true;
		private string[] _errors = [];
		/// <summary>
		/// Set while a save is in flight. It blocks re-entry from either the button or the hotkey,
		/// disables the save button and switches its content to the spinner.
		/// </summary>
		private bool _isSaving;

		/// <summary>
		/// New units start enabled. In edit mode LoadUnit replaces this whole object with the
		/// server's values.
		/// </summary>
		private SaveUnitRequest _unit = new()
		{
			Active = true,
		};

		protected override async Task OnInitializedAsync()
		{
			if (UnitId.HasValue)
			{
				await LoadUnit();
			}
		}

		/// <summary>
		/// Only called when UnitId has a value, so UnitId.Value cannot throw here. Any failure,
		/// whether a bad response or an exception, shows a snackbar and cancels the dialog, so the
		/// form is never shown with partial data.
		/// </summary>
		private async Task LoadUnit()
		{
			try
			{
				var response = await UnitService.GetUnitAsync(UnitId.Value);

				if (response is not null && response.Status && response.Data is not null)
				{
					var unit = response.Data;

					// Copies the fetched unit into a new request object instead of editing the
					// response, so the form fields bind to _unit from here on.
					_unit = new SaveUnitRequest
					{
						UnitId = unit.UnitId,
						Name = unit.Name,
						Abbreviation = unit.Abbreviation,
						Active = unit.Active,
					};
				}
				else
				{
					// Picks the first message available: the error's message, then a non-blank
					// response message, then the fixed fallback text.
					Snackbar.Add(
						response?.Error?.ErrorMessage
						?? (!string.IsNullOrWhiteSpace(response?.Message) ? response.Message : "No se pudo cargar la unidad."),
						Severity.Error
					);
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
			// Guards against a second save starting, for example a hotkey press while the button's
			// save is still awaiting the server.
			if (_isSaving) return;

			_isSaving = true;

			await _form.ValidateAsync();

			// An invalid form resets the flag and returns before any request is sent, so the
			// dialog stays open and shows the field errors.
			if (!_form.IsValid)
			{
				_isSaving = false;
				return;
			}

			// Forces a render so the button becomes disabled and shows the spinner before the
			// network call.
			StateHasChanged();

			try
			{
				var response = UnitId.HasValue
					? await UnitService.UpdateUnitAsync(UnitId.Value, _unit)
					: await UnitService.CreateUnitAsync(_unit);

				if (response.Status)
				{
					Snackbar.Add(UnitId.HasValue ? "Unidad actualizada correctamente" : "Unidad creada correctamente", Severity.Success);
					
					// The id returned by the server is used for both create and update, so the
					// opener gets the saved entity's id in either mode.
					var createdEntityId = response.Data.EntityId;

					// Cerramos el diálogo inmediatamente y devolvemos el item
					var item = new Syrilix.Shared.Models.LookupItemDTO 
					{ 
						Id = createdEntityId, 
						Name = _unit.Name 
					};
					MudDialog.Close(DialogResult.Ok(item));
				}
				else
				{
					// A rejected save keeps the dialog open with the user's input intact so it can
					// be corrected and retried.
					Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				// Runs on every path after validation has passed. A dialog that has been closed
				// still gets this reset, which is harmless.
				_isSaving = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Declared async so it fits the Func&lt;Task&gt; the hotkey handler takes and the button's
		/// EventCallback.
		/// </summary>
		private async Task Cancel()
		{
			MudDialog.Cancel();
			await Task.CompletedTask;
		}

		/// <summary>
		/// Built in code rather than markup. Each Open and Add call carries a fixed sequence
		/// number, which Blazor uses to match elements between renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildDialogContent);
			builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildDialogActions);
			builder.CloseComponent();
		}

		private void BuildDialogContent(RenderTreeBuilder content)
		{
			// Gives the hotkey handler the same Save and Cancel methods as the buttons, so
			// keyboard and mouse follow the same logic.
			content.OpenComponent<HotkeyHandler>(0);
			content.AddComponentParameter(1, "OnSave", new Func<Task>(Save));
			content.AddComponentParameter(2, "OnCancel", new Func<Task>(Cancel));
			content.CloseComponent();

			content.OpenComponent<MudForm>(3);
			content.AddComponentParameter(4, "IsValid", _isValid);
			// Feeds the form's validity and error list back into fields so that the next render
			// passes the current values again.
			content.AddComponentParameter(5, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
			content.AddComponentParameter(6, "Errors", _errors);
			content.AddComponentParameter(7, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
			content.AddAttribute(8, "ChildContent", (RenderFragment)BuildFormFields);
			content.AddComponentReferenceCapture(9, reference => _form = (MudForm)reference);
			content.CloseComponent();
		}

		private void BuildFormFields(RenderTreeBuilder form)
		{
			form.OpenComponent<MudTextField<string>>(0);
			form.AddComponentParameter(1, "Label", "Nombre");
			form.AddComponentParameter(2, "Variant", Variant.Outlined);
			form.AddComponentParameter(3, "Required", true);
			form.AddComponentParameter(4, "RequiredError", Msg.Get(Err.Validation.NameRequired));
			form.AddComponentParameter(5, "Class", "mt-4");
			form.AddComponentParameter(6, "Margin", Margin.Dense);
			form.AddComponentParameter(7, "Value", _unit.Name);
			form.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _unit.Name = value));
			form.CloseComponent();

			form.OpenComponent<MudTextField<string>>(9);
			form.AddComponentParameter(10, "Label", "Abreviación");
			form.AddComponentParameter(11, "Variant", Variant.Outlined);
			// The field limits input to five characters.
			form.AddComponentParameter(12, "MaxLength", 5);
			form.AddComponentParameter(13, "Required", true);
			form.AddComponentParameter(14, "Class", "mt-4");
			form.AddComponentParameter(15, "Margin", Margin.Dense);
			form.AddComponentParameter(16, "Value", _unit.Abbreviation);
			form.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _unit.Abbreviation = value));
			form.CloseComponent();

			form.OpenElement(18, "div");
			form.AddAttribute(19, "class", "d-flex align-center justify-between pa-2 rounded-lg w-100 mt-4");
			form.AddAttribute(20, "style", "background: var(--mud-palette-background); border: 1px solid var(--mud-palette-lines-default);");

			form.OpenElement(21, "div");
			form.AddAttribute(22, "class", "d-flex flex-column");

			form.OpenComponent<MudText>(23);
			form.AddComponentParameter(24, "Typo", Typo.body2);
			form.AddComponentParameter(25, "Class", "font-weight-medium");
			// Static text content is supplied as an inline render fragment with its own sequence
			// numbering, which starts at 0.
			form.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Estado de la Unidad")));
			form.CloseComponent();

			form.OpenComponent<MudText>(27);
			form.AddComponentParameter(28, "Typo", Typo.caption);
			form.AddComponentParameter(29, "Class", "mud-text-secondary");
			form.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Habilita o deshabilita la unidad de medida")));
			form.CloseComponent();

			form.CloseElement();

			// The switch writes straight into _unit.Active. There is no validation on this value.
			form.OpenComponent<MudSwitch<bool>>(31);
			form.AddComponentParameter(32, "Value", _unit.Active);
			form.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => _unit.Active = v));
			form.AddComponentParameter(34, "Color", Color.Success);
			form.CloseComponent();

			form.CloseElement();
		}

		private void BuildDialogActions(RenderTreeBuilder actions)
		{
			actions.OpenComponent<MudButton>(0);
			actions.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
			actions.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Cancelar")));
			actions.CloseComponent();

			actions.OpenComponent<MudButton>(3);
			actions.AddComponentParameter(4, "Color", Color.Primary);
			actions.AddComponentParameter(5, "Variant", Variant.Filled);
			actions.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
			// Disabled together with the _isSaving guard in Save, so a double click cannot send
			// two requests.
			actions.AddComponentParameter(7, "Disabled", _isSaving);
			actions.AddAttribute(8, "ChildContent", (RenderFragment)BuildSaveButtonContent);
			actions.CloseComponent();
		}

		private void BuildSaveButtonContent(RenderTreeBuilder content)
		{
			if (_isSaving)
			{
				// The two branches use different sequence numbers, 0 to 6 and 7 to 8, so Blazor
				// treats them as different content and replaces one with the other when _isSaving
				// changes.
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
		}
	}
}
