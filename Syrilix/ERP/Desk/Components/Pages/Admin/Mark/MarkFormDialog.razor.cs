/*
 * Creates or edits a brand. When MarkId is set, init loads the brand into a fresh SaveMarkRequest,
 * or shows the error and cancels the dialog. Save validates the form and calls update or create
 * depending on MarkId. On success it closes with a LookupItemDTO built from the id and the name as
 * edited.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Mark;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Mark;

/// <summary>Alta y edición de una marca; al crear devuelve la marca como <see cref="LookupItemDTO"/>.</summary>
public partial class MarkFormDialog : ComponentBase
{
	[Inject] private IMarkService MarkService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	[Parameter] public Guid? MarkId { get; set; }

	private MudForm _form = default!;
	private bool _isValid = true;
	private bool _isSaving;

	/// <summary>
	/// A new brand starts out active. In edit mode init replaces this object with the loaded
	/// values.
	/// </summary>
	private SaveMarkRequest _mark = new() { Active = true };

	protected override async Task OnInitializedAsync()
	{
		// Create mode needs no load.
		if (!MarkId.HasValue)
			return;

		var response = await MarkService.GetMarkAsync(MarkId.Value);
		if (response is { Status: true, Data: not null })
		{
			_mark = new SaveMarkRequest
			{
				MarkId = response.Data.MarkId,
				Name = response.Data.Name,
				DefaultProfitMargin = response.Data.DefaultProfitMargin,
				Active = response.Data.Active
			};
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar la marca.", Severity.Error);
			MudDialog.Cancel();
		}
	}

	private async Task Save()
	{
		await _form.ValidateAsync();
		if (!_form.IsValid)
			return;

		_isSaving = true;
		try
		{
			// MarkId alone picks the call: update with the id, or create.
			var response = MarkId.HasValue
				? await MarkService.UpdateMarkAsync(MarkId.Value, _mark)
				: await MarkService.CreateMarkAsync(_mark);

			if (response.Status)
			{
				Snackbar.Add(MarkId.HasValue ? "Marca actualizada correctamente" : "Marca creada correctamente", Severity.Success);
				// An edit returns MarkId itself. A create takes the new EntityId from the
				// response, and falls back to Guid.Empty when the response has none.
				var id = MarkId ?? response.Data?.EntityId ?? Guid.Empty;
				MudDialog.Close(DialogResult.Ok(new LookupItemDTO { Id = id, Name = _mark.Name }));
			}
			else
			{
				// The ?? chain moves past a null Message but not an empty one, so an empty Message
				// would be shown as is.
				Snackbar.Add(response.Error?.ErrorMessage ?? response.Message ?? "No se pudo guardar la marca.", Severity.Error);
			}
		}
		finally
		{
			// There is no catch, so a service exception propagates after _isSaving is reset.
			_isSaving = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
