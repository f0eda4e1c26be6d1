/*
 * Create-or-edit dialog for a production formula and its ingredient rows. When it opens with a
 * non-empty FormulaId, it loads the formula through IProductionFormulaService and rebuilds _model
 * from it. Otherwise it starts from a blank active model with an output quantity of 1. Adding,
 * removing and quick-creating ingredients all change _model.Ingredients in place. Removing a saved
 * row only flags it with IsDeleted. Save validates, requires one row that is not deleted, calls
 * UpdateAsync or CreateAsync, and closes with Ok(true). A failed load cancels the dialog.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

/// <summary>
/// Dialog to create or edit a production formula (recipe) and its ingredients.
/// </summary>
public partial class ProductionFormulaFormDialog
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public Guid? FormulaId { get; set; }

	[Inject]
	private IProductionFormulaService ProductionFormulaService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	/// <summary>
	/// Form reference used only by Save to run validation before anything is sent.
	/// </summary>
	private MudForm? _form;
	private bool _isValid = true;
	private bool _isSaving;
	/// <summary>
	/// Initialised to an empty array rather than null, so code reading the error list never meets
	/// null.
	/// </summary>
	private string[] _errors = Array.Empty<string>();
	/// <summary>
	/// Copied from the loaded formula's product; only LoadFormulaAsync sets it in this class, so it
	/// stays null in create mode.
	/// </summary>
	private Guid? _productId;

	/// <summary>
	/// Default for a new formula. LoadFormulaAsync replaces the whole instance rather than editing
	/// it.
	/// </summary>
	private SaveProductionFormulaRequest _model = new()
	{
		OutputQuantity = 1,
		Active = true
	};

	protected override async Task OnInitializedAsync()
	{
		// A null or empty Guid means create mode, and the default _model is kept unchanged.
		if (FormulaId.HasValue && FormulaId.Value != Guid.Empty)
		{
			await LoadFormulaAsync();
		}
	}

	private async Task LoadFormulaAsync()
	{
		try
		{
			// FormulaId is known to be non-empty here, because OnInitializedAsync is the only
			// caller and it checks this first.
			var response = await ProductionFormulaService.GetProductionFormulaAsync(FormulaId!.Value);
			if (response.Status && response.Data != null)
			{
				var dto = response.Data;
				_productId = dto.ProductId;
				// Ingredient sequences are renumbered from the server order, so rows in order with
				// sequences 3, 7 and 9 become 1, 2 and 3. A null ingredient list becomes an empty
				// one.
				_model = new SaveProductionFormulaRequest
				{
					FormulaId = dto.FormulaId,
					ProductId = dto.ProductId,
					Name = dto.Name,
					Description = dto.Description,
					OutputQuantity = dto.OutputQuantity,
					OutputUnit = dto.OutputUnit,
					Active = dto.Active,
					LaborCostPerUnit = dto.LaborCostPerUnit,
					OverheadCostPerUnit = dto.OverheadCostPerUnit,
					EquipmentCostPerUnit = dto.EquipmentCostPerUnit,
					OtherCostPerUnit = dto.OtherCostPerUnit,
					DesiredMarginPercentage = dto.DesiredMarginPercentage,
					EstimatedTimeMinutes = dto.EstimatedTimeMinutes,
					SuggestedPrice = dto.SuggestedPrice,
					RowVersion = dto.RowVersion,
					Ingredients = (dto.Ingredients ?? []).Select((i, index) => new SaveFormulaIngredientDto
					{
						IngredientId = i.IngredientId,
						ProductId = i.ProductId,
						Quantity = i.Quantity,
						UnitId = i.UnitId,
						Sequence = index + 1,
						IsOptional = i.IsOptional,
						WastagePercentage = i.WastagePercentage
					}).ToList()
				};
			}
			else
			{
				// Both a failed response and an exception cancel the dialog, so the user never
				// edits a half-loaded formula.
				Snackbar.Add(response.Error?.ErrorMessage ?? "No fue posible cargar la receta.", Severity.Error);
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private void AddIngredient()
	{
		// The next sequence is the current maximum plus one, so gaps are tolerated: sequences 1, 2
		// and 5 give 6. Rows flagged IsDeleted still count, because they stay in the list.
		var nextSequence = _model.Ingredients.Count > 0 ? _model.Ingredients.Max(i => i.Sequence) + 1 : 1;
		_model.Ingredients.Add(new SaveFormulaIngredientDto { Sequence = nextSequence });
	}

	private void RemoveIngredient(SaveFormulaIngredientDto ingredient)
	{
		// A saved row, which has an IngredientId, stays in the list with IsDeleted set so it is
		// still sent with _model. A row that was never saved is simply dropped.
		if (ingredient.IngredientId.HasValue)
			ingredient.IsDeleted = true;
		else
			_model.Ingredients.Remove(ingredient);
	}

	/// <summary>
	/// Da de alta un insumo que aún no existe y lo deja elegido en el renglón.
	/// </summary>
	private async Task QuickCreateIngredientAsync(SaveFormulaIngredientDto ingredient)
	{
		var parameters = new DialogParameters { ["DefaultProductTypeCode"] = "RawMaterial" };
		var dialog = await DialogService.ShowAsync<ProductQuickCreateDialog>("Alta Rápida de Insumo", parameters);
		var result = await dialog.Result;
		// Only a non-cancelled result whose Data is a Guid fills the row; otherwise the row keeps
		// its previous product.
		if (result is { Canceled: false, Data: Guid productId })
		{
			ingredient.ProductId = productId;
		}
	}

	private async Task Save()
	{
		// Guards against a second click while a save is still awaiting the service.
		if (_isSaving) return;
		await _form!.Validate();
		// A failed validation or a missing ingredient returns before _isSaving is set, leaving the
		// dialog open for correction.
		if (!_isValid)
		{
			return;
		}

		// Counts only rows that are not deleted: two saved rows that were both removed still
		// trigger the warning.
		if (!_model.Ingredients.Any(i => !i.IsDeleted))
		{
			Snackbar.Add("Debe ingresar al menos un ingrediente para la receta.", Severity.Warning);
			return;
		}

		_isSaving = true;

		try
		{
			// A FormulaId that is null or Guid.Empty is treated as a new formula and goes to
			// CreateAsync.
			var response = _model.FormulaId.HasValue && _model.FormulaId.Value != Guid.Empty
				? await ProductionFormulaService.UpdateAsync(_model.FormulaId.Value, _model)
				: await ProductionFormulaService.CreateAsync(_model);

			if (response.Status)
			{
				Snackbar.Add("Receta guardada exitosamente.", Severity.Success);
				// Only success closes the dialog; an error response leaves it open with the data
				// as entered.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar la receta.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "persistir", ex.Message);
		}
		finally
		{
			// Runs on success, error response and exception alike, so the save button is usable
			// again.
			_isSaving = false;
		}
	}

	private Task Cancel()
	{
		MudDialog.Cancel();
		return Task.CompletedTask;
	}
}
