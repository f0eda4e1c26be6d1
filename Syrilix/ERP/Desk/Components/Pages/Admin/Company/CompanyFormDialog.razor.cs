/*
 * Loads and saves a company together with the security policy in one dialog. On init the company
 * is fetched only when CompanyId is set, and the security policy is then fetched in every case.
 * Both responses are turned into their request types by a JSON round trip. Save validates the form
 * and saves the company first. The policy is saved only after the company succeeds, and the dialog
 * closes as Ok whenever the company was saved, with a warning if the policy was not. _isLoading
 * and _isSaving keep Save from running while a load or save is in progress.
 */
using System.Text.Json;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company;

/// <summary>
/// Dialog for creating or editing a company (legal entity / CUIT) with its configuration tabs.
/// </summary>
public partial class CompanyFormDialog : ComponentBase
{
	[Inject] private ICompanyService CompanyService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	[Parameter] public Guid? CompanyId { get; set; }

	private MudForm _form = default!;
	/// <summary>
	/// A new company starts out active. LoadCompany replaces the whole object when it succeeds.
	/// </summary>
	private SaveCompanyRequest _company = new() { Active = true };
	private SaveSecurityPolicyRequest _securityPolicy = new();
	private bool _isLoading;
	private bool _isSaving;

	protected override async Task OnInitializedAsync()
	{
		// With no CompanyId the dialog is in create mode and keeps the default _company.
		if (CompanyId.HasValue)
		{
			await LoadCompany();
		}
		// The policy is requested without an id and regardless of mode. This still runs after
		// LoadCompany has cancelled the dialog on an error.
		await LoadSecurityPolicy();
	}

	private async Task LoadSecurityPolicy()
	{
		try
		{
			var response = await CompanyService.GetSecurityPolicyAsync();
			if (response is { Status: true, Data: not null })
			{
				// GetSecurityPolicyResponse carries the same members as SaveSecurityPolicyRequest.
				var json = JsonSerializer.Serialize(response.Data, JsonHelper.DefaultOptions);
				// Properties missing from the response JSON keep their defaults. A null result
				// falls back to a new request, so the form never binds to null.
				_securityPolicy = JsonSerializer.Deserialize<SaveSecurityPolicyRequest>(json, JsonHelper.DefaultOptions) ?? new SaveSecurityPolicyRequest();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
	}

	private async Task LoadCompany()
	{
		_isLoading = true;
		try
		{
			var response = await CompanyService.GetCompanyAsync(CompanyId);
			if (response is { Status: true, Data: not null })
			{
				// GetCompanyResponse carries the same members as SaveCompanyRequest.
				var json = JsonSerializer.Serialize(response.Data, JsonHelper.DefaultOptions);
				_company = JsonSerializer.Deserialize<SaveCompanyRequest>(json, JsonHelper.DefaultOptions) ?? new SaveCompanyRequest();
			}
			else
			{
				// The message is chosen in this order: the error's message, then a non-blank
				// Message, then the fixed text. The dialog is then cancelled, so editing a company
				// that failed to load is not possible.
				Snackbar.Add(response.Error?.ErrorMessage ?? (!string.IsNullOrWhiteSpace(response.Message) ? response.Message : "No se pudo cargar la empresa."), Severity.Error);
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
		finally
		{
			_isLoading = false;
		}
	}

	private async Task Save()
	{
		// Ignores repeated clicks during a save, and any save attempted while the company is still
		// loading.
		if (_isSaving || _isLoading)
			return;

		await _form.ValidateAsync();
		if (!_form.IsValid)
			return;

		_isSaving = true;
		// Renders the saving state before the service awaits begin.
		StateHasChanged();

		try
		{
			var response = await CompanyService.SaveCompanyAsync(_company);
			// If the company save fails, policyResponse stays null and the else branch shows the
			// error. If the company is saved but the policy fails, the branch after it shows a
			// warning and still closes the dialog as Ok.
			var policyResponse = response.Status ? await CompanyService.SaveSecurityPolicyAsync(_securityPolicy) : null;
			if (policyResponse is { Status: true })
			{
				Snackbar.Add(CompanyId.HasValue ? "Empresa actualizada correctamente" : "Empresa creada correctamente", Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else if (response.Status)
			{
				Snackbar.Add(policyResponse?.Error?.ErrorMessage ?? "La empresa se guardó, pero no se pudo guardar la política de seguridad.", Severity.Warning);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo guardar la empresa.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			_isSaving = false;
			// The finally block re-renders so the saving indicator clears even after an exception.
			StateHasChanged();
		}
	}

	private async Task Cancel()
	{
		MudDialog.Cancel();
		// Cancel closes the dialog without a result. Awaiting a completed task only gives the
		// method its async shape.
		await Task.CompletedTask;
	}
}
