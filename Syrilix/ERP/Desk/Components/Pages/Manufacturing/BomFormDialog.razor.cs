/*
 * Creates or edits a bill of materials in a dialog. When a non-empty id is given, the saved BOM is
 * loaded and copied field by field into a request model. The form edits that model, and Save sends
 * it to update when it has an id or to create otherwise. A failed load cancels the dialog.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services.Manufacturing;
using Syrilix.ERP.Models.Manufacturing.Bom;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Manufacturing;

/// <summary>
/// Dialog to create or edit a Bill of Materials (BOM) and its components.
/// </summary>
public partial class BomFormDialog
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public Guid? BomId { get; set; }

	[Inject]
	private IBillOfMaterialsService BomService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private MudForm? _form;
	private bool _isValid = true;
	private bool _isSaving;
	private string[] _errors = Array.Empty<string>();
	private Guid? _outputProductId;

	/// <summary>
	/// A new BOM starts with "u" as its output unit. Each added component gets the same default.
	/// </summary>
	private SaveBomRequest _model = new() { OutputUnit = "u" };

	protected override async Task OnInitializedAsync()
	{
		// Both null and Guid.Empty mean a new BOM, so no load happens.
		if (BomId.HasValue && BomId.Value != Guid.Empty)
		{
			await LoadBomAsync();
		}
	}

	private async Task LoadBomAsync()
	{
		try
		{
			var response = await BomService.GetBomAsync(BomId!.Value);
			if (response.Status && response.Data != null)
			{
				var dto = response.Data;
				_outputProductId = dto.OutputProductId;
				// The items are copied into a new list, so edits never touch the fetched data. A
				// null item list becomes empty.
				_model = new SaveBomRequest
				{
					Id = dto.Id,
					Code = dto.Code,
					Name = dto.Name,
					Description = dto.Description,
					OutputProductId = dto.OutputProductId,
					OutputQuantity = dto.OutputQuantity,
					OutputUnit = dto.OutputUnit,
					Version = dto.Version,
					DesiredMarginPercentage = dto.DesiredMarginPercentage,
					IndirectCost = dto.IndirectCost,
					SuggestedPrice = dto.SuggestedPrice,
					Inactive = dto.Inactive,
					Items = (dto.Items ?? []).Select(i => new SaveBomItemDto
					{
						Id = i.Id,
						ComponentProductId = i.ComponentProductId,
						Quantity = i.Quantity,
						Unit = i.Unit,
						WastagePercentage = i.WastagePercentage,
						Sequence = i.Sequence,
						Notes = i.Notes
					}).ToList()
				};
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No fue posible cargar la lista de materiales.", Severity.Error);
				// The dialog closes when the BOM cannot be loaded, instead of leaving an empty
				// form open.
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private void AddItem()
	{
		// The new sequence is the largest existing one plus one, not the count. Sequences 1 and 3
		// give 4, and an empty list gives 1.
		var nextSequence = _model.Items.Count > 0 ? _model.Items.Max(i => i.Sequence) + 1 : 1;
		_model.Items.Add(new SaveBomItemDto { Sequence = nextSequence, Unit = "u" });
	}

	private async Task Save()
	{
		if (_isSaving) return;
		// _isValid is checked only after the form's validation has finished.
		await _form!.Validate();
		if (!_isValid)
		{
			return;
		}

		if (_model.Items.Count == 0)
		{
			Snackbar.Add("Debe ingresar al menos un componente.", Severity.Warning);
			return;
		}

		_isSaving = true;

		try
		{
			// The model's own Id decides between update and create. A Guid.Empty Id counts as new.
			var response = _model.Id.HasValue && _model.Id.Value != Guid.Empty
				? await BomService.UpdateAsync(_model.Id.Value, _model)
				: await BomService.CreateAsync(_model);

			if (response.Status)
			{
				Snackbar.Add("Lista de materiales guardada exitosamente.", Severity.Success);
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la lista de materiales.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "persistir", ex.Message);
		}
		finally
		{
			// Clears the flag even after an exception, so Save can be tried again.
			_isSaving = false;
		}
	}

	private Task Cancel()
	{
		MudDialog.Cancel();
		return Task.CompletedTask;
	}
}
