/*
 * Drives a dialog for creating or editing a serial number, binding a form to one
 * SaveSerialNumberRequest. When SerialNumberId is given, initialization fetches the record, copies
 * it into the model and loads batches for its product. Changing the product reloads that batch
 * list. Submit validates the form, then updates or creates depending on SerialNumberId, shows a
 * message and closes the dialog only on success.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Stock.Batch;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

public partial class SerialNumberFormDialog : ComponentBase
{
    [CascadingParameter]
    private IMudDialogInstance MudDialog
    {
        get;
        set;
    }

    [Parameter]
    public Guid? SerialNumberId
    {
        get;
        set;
    }

    [Inject]
    private ISerialNumberService _serialNumberService
    {
        get;
        set;
    }

    [Inject]
    private IBatchService _batchService
    {
        get;
        set;
    }

    [Inject]
    private ISnackbar Snackbar
    {
        get;
        set;
    }

    private MudForm _form = null!;
    private List<BatchSummaryItem> _batches = [];

    /// <summary>
    /// Create mode starts from these defaults; edit mode replaces the whole object once the fetch
    /// succeeds.
    /// </summary>
    private SaveSerialNumberRequest model =
        new()
        {
            Active = true,
            StatusCode = "Available"
        };

    protected override async Task OnInitializedAsync()
    {
        if (SerialNumberId.HasValue)
        {
            var result = await _serialNumberService
                .GetSerialNumberAsync(
                    SerialNumberId.Value
                );

            // If the fetch fails or returns no data, the defaults stay and no batches are loaded.
            if (result.Status && result.Data is not null)
            {
                model =
                    new SaveSerialNumberRequest
                    {
                        SerialNumberId = result.Data.SerialNumberId,
                        Number = result.Data.Number,
                        ProductId = result.Data.ProductId,
                        BatchId = result.Data.BatchId,
                        StatusCode = result.Data.StatusCode,
                        WarehouseId = result.Data.WarehouseId,
                        Active = result.Data.Active,
                        RowVersion = result.Data.RowVersion
                    };
                // Runs after the model is replaced because LoadBatchesAsync reads model.ProductId.
                await LoadBatchesAsync();
            }
        }
    }

    private async Task OnProductChangedAsync(Guid? id)
    {
        // A cleared product becomes Guid.Empty, which LoadBatchesAsync treats as "no product" and
        // answers with an empty list.
        model.ProductId = id ?? Guid.Empty;
        await LoadBatchesAsync();
    }

    private async Task LoadBatchesAsync()
    {
        var result = model.ProductId == Guid.Empty
            ? null
            : await _batchService
                .GetBatchesByProductAsync(
                    model.ProductId
                );

        // Any failed or data-less response also yields an empty list, so batches from an earlier
        // product are dropped.
        _batches = result?.Status == true && result.Data is not null
            ? result.Data
            : [];
    }

    private async Task Submit()
    {
        // IsValid is read only after ValidateAsync has run.
        await _form.ValidateAsync();
        if (!_form.IsValid) return;

        // The SerialNumberId parameter, not model.SerialNumberId, picks update over create.
        var response =
            SerialNumberId.HasValue
                ? await _serialNumberService
                    .UpdateAsync(
                        SerialNumberId.Value,
                        model
                    )
                : await _serialNumberService
                    .CreateAsync(
                        model
                    );

        if (response.Status)
        {
            Snackbar.Add(
                "Número de serie guardado correctamente",
                Severity.Success
            );

            // Ok(true) lets the caller tell a save from a cancel.
            MudDialog.Close(
                DialogResult.Ok(true)
            );
        }
        else
        {
            Snackbar.Add(
                response.Error?.ErrorMessage
                ?? "Error al guardar número de serie",
                Severity.Error
            );
        }
    }

    private void Cancel() =>
        MudDialog.Cancel();
}
