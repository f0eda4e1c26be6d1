/*
 * Dialog that creates a category from a form model that starts out active. Save validates the form
 * and calls the category service. On success it closes the dialog with a lookup item holding the
 * new id and the typed name. On failure it shows the server's error and stays open.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Category;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Category;

/// <summary>Alta de una categoría; devuelve la categoría creada como <see cref="LookupItemDTO"/>.</summary>
public partial class CategoryFormDialog : ComponentBase
{
	[Inject] private ICategoryService CategoryService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = default!;

	private MudForm _form = default!;
	private bool _isValid = true;
	private bool _isSaving;

	private readonly SaveCategoryRequest _category = new() { Active = true };

	private async Task Save()
	{
		await _form.ValidateAsync();
		if (!_form.IsValid)
			return;

		_isSaving = true;
		try
		{
			var response = await CategoryService.CreateCategoryAsync(_category);
			if (response.Status)
			{
				Snackbar.Add("Categoría creada correctamente", Severity.Success);
				// With no response data the id falls back to Guid.Empty; the name comes from the
				// form, not from the server.
				MudDialog.Close(DialogResult.Ok(new LookupItemDTO { Id = response.Data?.EntityId ?? Guid.Empty, Name = _category.Name }));
			}
			else
			{
				// Error text order: error detail, then the response message, then a fixed
				// fallback.
				Snackbar.Add(response.Error?.ErrorMessage ?? response.Message ?? "No se pudo guardar la categoría.", Severity.Error);
			}
		}
		finally
		{
			// Reset in finally so the dialog is usable again even if the service call throws.
			_isSaving = false;
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
