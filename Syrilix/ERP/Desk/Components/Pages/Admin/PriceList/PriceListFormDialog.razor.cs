/*
 * Shows a MudBlazor dialog that creates or edits a price list. On init, a non-empty PriceListId
 * loads that record into the SavePriceListRequest model; otherwise the model starts active and
 * valid from today. Submit validates the form, saves the model through the price list service, and
 * closes the dialog with a result on success. A failed load or save shows the service message in a
 * snackbar.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PriceList;

public partial class PriceListFormDialog
{
	#region Dependency Injection

	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Inject]
	private IPriceListService PriceListService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IImpersonationService ImpersonationService { get; set; } = null!;

	[Inject]
	private IAuthStateService AuthStateService { get; set; } = null!;

	#endregion

	#region Parameters

	[Parameter]
	public Guid PriceListId { get; set; } = Guid.Empty;

	#endregion

	#region Variables

	SavePriceListRequest _model = new();
	private MudForm _form = null!;
	private bool _processing = false;
	private bool _success;
	private string[] _errors = Array.Empty<string>();

	#endregion

	#region Computed Properties

	private DateTime? ValidFromDate
	{
		get => _model.ValidFrom;
		// If the date picker is cleared, today is used, so this setter never writes null to
		// ValidFrom.
		set => _model.ValidFrom = value ?? DateTime.Today;
	}

	private DateTime? ValidUntilDate
	{
		get => _model.ValidUntil;
		// Unlike ValidFromDate, a null end date is stored as is.
		set => _model.ValidUntil = value;
	}

	#endregion

	#region Lifecycle

	protected override async Task OnInitializedAsync()
	{
		// Guid.Empty means create mode, and any other id means edit mode.
		if (PriceListId != Guid.Empty)
		{
			var response = await PriceListService.GetAsync(PriceListId);
			if (response.Status)
			{
				var data = response.Data;
				_model = new()
				{
					PriceListId = data.PriceListId,
					Name = data.Name,
					Description = data.Description,
					IsDefault = data.IsDefault,
					ValidFrom = data.ValidFrom,
					ValidUntil = data.ValidUntil,
					Active = data.Active
				};
			}
			else
			{
				Snackbar.Add(response.Message, Severity.Error);
				// If the load fails, the dialog is cancelled rather than left editing a blank
				// model.
				MudDialog.Cancel();
			}
		}
		else
		{
			// Default values for new price list
			_model = new()
			{
				Active = true,
				ValidFrom = DateTime.Today
			};
		}
	}

	#endregion

	#region Functions

	private async Task Submit()
	{
		await _form.ValidateAsync();
		// An invalid form returns before _processing is set, so no request is sent.
		if (!_form.IsValid) return;

		_processing = true;
		try
		{
			var response = await PriceListService.SaveAsync(_model);
			if (response.Status)
			{
				Snackbar.Add("Guardado correctamente", Severity.Success);
				// Ok(true) tells the caller that a save took place.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Message, Severity.Error);
			}
		}
		finally
		{
			// Resets the flag even if SaveAsync throws.
			_processing = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();

	#endregion
}
