/*
 * Drives a dialog that creates or edits a document type. When an id is supplied, initialization
 * fetches the record and copies it into the editable request; a failed or throwing load shows an
 * error and cancels the dialog. Saving validates the form, then calls update or create depending
 * on the id. Success closes the dialog with a true result, while failures are reported in a
 * snackbar and leave it open.
 */
using System;
using System.Threading.Tasks;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.DocTypes;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.DocType
{
	/// <summary>
	/// Diálogo para crear o editar un DocType.
	/// </summary>
	public partial class DocTypeFormDialog : ComponentBase
	{
		[CascadingParameter]
		private IMudDialogInstance MudDialog { get; set; } = null!;

		/// <summary>
		/// Id del DocType a editar. Null cuando se crea uno nuevo.
		/// </summary>
		[Parameter]
		public int? DocTypeId { get; set; }

		[Inject]
		private IAdminDocTypeClient DocTypeService { get; set; } = null!;

		[Inject]
		private ISnackbar Snackbar { get; set; } = null!;

		private MudForm _form = null!;
		private bool _isValid = true;
		private string[] _errors = [];
		private bool _isSaving;

		/// <summary>
		/// Defaults for a new record; LoadDocType replaces the whole object when editing.
		/// </summary>
		private SaveDocTypeRequest _docType = new()
		{
			Active = true,
			IsEdit = false
		};

		protected override async Task OnInitializedAsync()
		{
			if (DocTypeId.HasValue)
				await LoadDocType();
		}

		private async Task LoadDocType()
		{
			try
			{
				var response = await DocTypeService.GetDocTypeAsync(DocTypeId!.Value);
				if (response.Status)
				{
					var d = response.Data;
					// A fresh request is built rather than mutating the default, so IsEdit becomes
					// true only after a successful load.
					_docType = new SaveDocTypeRequest
					{
						DocTypeId = d.DocTypeId,
						Name = d.Name,
						Active = d.Active,
						IsEdit = true
					};
					return;
				}

				Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
				MudDialog.Cancel();
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar tipo de documento", ex.Message);
				MudDialog.Cancel();
			}
		}

		private async Task Save()
		{
			// Ignores repeat clicks while a request is in flight; the finally block clears the
			// flag whatever the outcome.
			if (_isSaving) return;
			await _form.ValidateAsync();
			if (!_form.IsValid) return;

			_isSaving = true;
			// Re-renders so the saving state shows before the network call is awaited.
			StateHasChanged();

			try
			{
				// The choice between update and create depends on the DocTypeId parameter, not on
				// _docType.IsEdit.
				var response = DocTypeId.HasValue
					? await DocTypeService.UpdateDocTypeAsync(DocTypeId.Value, _docType)
					: await DocTypeService.CreateDocTypeAsync(_docType);

				if (response.Status)
				{
					Snackbar.Add(
						DocTypeId.HasValue
							? "Tipo de documento actualizado correctamente"
							: "Tipo de documento creado correctamente",
						Severity.Success);
					// Ok(true) reports success to whoever awaits the dialog result.
					MudDialog.Close(DialogResult.Ok(true));
					return;
				}

				Snackbar.Add(response.Error!.ErrorMessage, Severity.Error);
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
			await Task.CompletedTask;
		}
	}
}
