/*
 * Backs a MudBlazor dialog that creates or edits a state record. When StateId is set,
 * initialization fetches the record and copies its id and name into _state, the request that Save
 * later sends. If the load fails, an error is shown and the dialog is cancelled. Save validates
 * the form, then updates or creates depending on StateId, and closes the dialog with a true result
 * on success.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.States;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Security;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.State;

public partial class StateFormDialog : ComponentBase
{
	[Inject] private IAdminStateClient StateService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IImpersonationService ImpersonationService { get; set; } = default!;
	[Inject] private IAuthStateService AuthStateService { get; set; } = default!;
	
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;
	
	[Parameter] public Guid? StateId { get; set; }

	private MudForm _form = default!;
	private bool _isValid = true;
	private string[] _errors = [];
	/// <summary>
	/// Blocks a second Save while one is running, and is reset in finally so the dialog can be used
	/// again after an error.
	/// </summary>
	private bool _isSaving = false;
	
	private SaveStateRequest _state = new SaveStateRequest();

	protected override async Task OnInitializedAsync()
	{
		if (StateId.HasValue)
		{
			await LoadState();
		}
	}

	private async Task LoadState()
	{
		try
		{
			// Load state for editing
			var response = await StateService.GetStateAsync(StateId.Value);
			
			// Loading counts as successful only if the status is true and data is present.
			// Otherwise the message is Error.ErrorMessage, then a non-blank Message, then the
			// fixed text.
			if (response is { Status: true, Data: not null })
			{
				var stateData = response.Data;
				_state = new SaveStateRequest
				{
					StateId = stateData.StateId,
					Name = stateData.Name
				};
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? (!string.IsNullOrWhiteSpace(response.Message) ? response.Message : "No se pudo cargar la provincia."), Severity.Error);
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
		await _form.ValidateAsync();

		if (!_form.IsValid)
			return;

		_isSaving = true;
		// Re-renders so the saving flag takes effect before the request is awaited.
		StateHasChanged();

		try
		{
			Syrilix.Shared.Models.ServiceResponse<SaveStateResponse> response;
			if (StateId.HasValue)
			{
				// Update existing state
				response = await StateService.UpdateStateAsync(StateId.Value, _state);
			}
			else
			{
				// Create new state
				response = await StateService.CreateStateAsync(_state);
			}
			
			if (response.Status)
			{
				Snackbar.Add(StateId.HasValue ? "Provincia actualizada correctamente" : "Provincia creada correctamente", Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				// On failure the dialog stays open so the user can correct the input and retry.
				Snackbar.Add(response!.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			_isSaving = false;
			StateHasChanged();
		}
	}

	private async Task Cancel()
	{
		MudDialog.Cancel();
		// Only satisfies the async signature.
		await Task.CompletedTask;
	}
}
