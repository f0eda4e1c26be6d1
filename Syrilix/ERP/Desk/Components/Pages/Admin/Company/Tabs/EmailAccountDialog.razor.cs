/*
 * Creates, edits or clones an SMTP sender account. The source id is AccountId when editing,
 * otherwise CloneFromId. With neither, the model starts blank, takes the company name as sender
 * name, and becomes the default only if no accounts exist. A clone copies the connection settings
 * but clears the sender address, reply-to, default and inactive flags. It also leaves Id null, so
 * Save creates a new account. Save runs form validation, checks _isValid, and closes the dialog
 * with the saved data.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Email;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company.Tabs;

/// <summary>
/// Dialog to create, edit or clone an SMTP email account (sender) of the company.
/// </summary>
public partial class EmailAccountDialog
{
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	[Inject] private IEmailAccountClientService EmailAccountClientService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[Parameter] public Guid? AccountId { get; set; }
	[Parameter] public Guid? CloneFromId { get; set; }
	[Parameter] public List<EmailAccountSummaryDto> ExistingAccounts { get; set; } = new();
	[Parameter] public string? DefaultCompanyName { get; set; }

	private MudForm _form = default!;
	private bool _isValid;
	private string[] _errors = Array.Empty<string>();
	private bool _isSaving;
	private SaveEmailAccountRequest _model = new();

	protected override async Task OnInitializedAsync()
	{
		// AccountId wins when both ids are given, so the dialog edits rather than clones.
		var sourceId = AccountId ?? CloneFromId;
		if (!sourceId.HasValue)
		{
			_model.FromName = DefaultCompanyName ?? string.Empty;
			// The first account becomes the default. With ExistingAccounts empty, Count == 0 makes
			// IsDefault true, and with one or more accounts it stays false.
			_model.IsDefault = ExistingAccounts.Count == 0;
			return;
		}

		try
		{
			var response = await EmailAccountClientService.GetAccountByIdAsync(sourceId.Value);
			if (!response.Status || response.Data == null)
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar la cuenta de email.", Severity.Error);
				MudDialog.Cancel();
				return;
			}

			var dto = response.Data;
			// Id is AccountId, so it is null when cloning and the save creates a record. For
			// example, AccountId = null and CloneFromId = X loads X and keeps its host, port, SSL,
			// provider, purpose, username and name. FromEmail becomes empty, and FromName becomes
			// DefaultCompanyName.
			_model = new SaveEmailAccountRequest
			{
				Id = AccountId,
				Name = dto.Name,
				Username = dto.Username,
				Provider = dto.Provider,
				Purpose = dto.Purpose,
				Host = dto.Host,
				Port = dto.Port,
				EnableSsl = dto.EnableSsl,
				FromEmail = AccountId.HasValue ? dto.FromEmail : string.Empty,
				ReplyToEmail = AccountId.HasValue ? dto.ReplyToEmail : null,
				FromName = AccountId.HasValue ? dto.FromName : DefaultCompanyName ?? string.Empty,
				IsDefault = AccountId.HasValue && dto.IsDefault,
				Inactive = AccountId.HasValue && dto.Inactive
			};
		}
		catch (Exception ex)
		{
			// A load exception cancels the dialog, just as an error response does.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private async Task Save()
	{
		await _form.Validate();
		if (!_isValid) return;

		_isSaving = true;
		try
		{
			var response = await EmailAccountClientService.SaveAccountAsync(_model);
			if (response.Status)
			{
				Snackbar.Add("Cuenta de email guardada correctamente.", Severity.Success);
				// The caller receives response.Data as the dialog result.
				MudDialog.Close(DialogResult.Ok(response.Data));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la cuenta de email.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Reset in finally so the button becomes usable again after an error or an exception.
			_isSaving = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
