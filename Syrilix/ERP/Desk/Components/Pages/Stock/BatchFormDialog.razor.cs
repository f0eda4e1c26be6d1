/*
 * Backs a MudBlazor dialog that creates or edits a stock batch. When BatchId is set,
 * initialization loads that batch into the request model and the two separately bound dates.
 * Submit validates the form, copies the dates into the model, then updates or creates depending on
 * BatchId, closing with Ok(true) on success.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

public partial class BatchFormDialog
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public Guid? BatchId { get; set; }

	[Inject]
	private IBatchService _batchService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private MudForm _form = null!;
	/// <summary>
	/// New batches start active; editing replaces this whole object with the loaded values.
	/// </summary>
	private SaveBatchRequest model = new() { Active = true };
	/// <summary>
	/// The dates stay outside the model until Submit copies them in, and the manufacture date
	/// defaults to the current time.
	/// </summary>
	private DateTime? manufactureDate = DateTime.Now;
	private DateTime? expirationDate = null;

	protected override async Task OnInitializedAsync()
	{
		if (BatchId.HasValue)
		{
			var response = await _batchService.GetBatchAsync(BatchId.Value);
			if (response != null && response.Status && response.Data != null)
			{
				model = new SaveBatchRequest
				{
					BatchId = response.Data.BatchId,
					BatchNumber = response.Data.BatchNumber,
					ProductId = response.Data.ProductId,
					ManufactureDate = response.Data.ManufactureDate,
					ExpirationDate = response.Data.ExpirationDate,
					Quantity = response.Data.Quantity,
					ProductionOrderId = response.Data.ProductionOrderId,
					Active = response.Data.Active,
					RowVersion = response.Data.RowVersion
				};
				manufactureDate = response.Data.ManufactureDate;
				expirationDate = response.Data.ExpirationDate;
			}
			else
			{
				// The error detail is used first, then the general message, then fixed text; the
				// response itself may be null here.
				Snackbar.Add(response?.Error?.ErrorMessage ?? response?.Message ?? "Error al cargar el lote.", Severity.Error);
			}
		}
	}

	private async Task Submit()
	{
		await _form.ValidateAsync();
		if (!_form.IsValid) return;

		// A cleared manufacture date becomes the current time, while a cleared expiration date is
		// sent as null.
		model.ManufactureDate = manufactureDate ?? DateTime.Now;
		model.ExpirationDate = expirationDate;

		var response = BatchId.HasValue
			? await _batchService.UpdateAsync(BatchId.Value, model)
			: await _batchService.CreateAsync(model);

		if (response.Status)
		{
			Snackbar.Add("Lote guardado correctamente", Severity.Success);
			MudDialog.Close(DialogResult.Ok(true));
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "Error al guardar lote", Severity.Error);
		}
	}

	/// <summary>
	/// Cancelling gives callers no Ok(true) result, so they can tell it apart from a save.
	/// </summary>
	private void Cancel() => MudDialog.Cancel();
}
