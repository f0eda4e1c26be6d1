/*
 * Page that lists production orders in a server-paged grid, filters them by order number, status
 * and date range, and opens dialogs to create, view or complete an order or to confirm a
 * cancellation. The three filter fields are shared state. Each filter handler updates its field
 * and then reloads the grid, and ServerReload reads those fields to build the search request. The
 * create, complete and cancel actions reload the grid after a successful, non-cancelled result.
 * _dataGrid starts as null!, so every reload handler relies on the grid reference being set before
 * it runs.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Production.ProductionOrder;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Utils.Extensions;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

[Route("/production/orders")]
[Route("/manufacturing/orders")]
public partial class ProductionOrders : ComponentBase
{
    private const string ProductionIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,10v12H2V10l7-3v2l5-2l0,0l0,3H22z M17.2,8.5L18,2h3l0.8,6.5H17.2z M11,18h2v-4h-2V18z M7,18h2v-4H7V18z M17,14h-2v4h2 V14z\"/></g>";

    [Inject] private IProductionOrderService ProductionOrderService { get; set; } = null!;
    [Inject] private IPermissionService PermissionService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;

    /// <summary>
    /// Permissions are loaded once, when the page initialises. If loading throws, the exception
    /// message is shown in a snackbar and the page still goes on rendering.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private string _searchString = "";
    private string _selectedStatus = "";
    private MudDataGrid<ProductionOrderSummaryDto> _dataGrid = null!;
    private DateRange? _dateRange;

    /// <summary>
    /// Builds the search request from the current filter fields, and MapState adds the grid's
    /// paging and sorting along with the sort string "OrderNumber desc". A failed response shows
    /// its error and returns an empty GridData, so the grid shows no rows instead of throwing.
    /// </summary>
    private async Task<GridData<ProductionOrderSummaryDto>> ServerReload(GridState<ProductionOrderSummaryDto> state, CancellationToken ct)
    {
        var request = new SearchProductionOrderRequest
        {
            OrderNumber = _searchString,
            StatusCode = _selectedStatus,
            FromDate = _dateRange?.Start?.ToLocalUtcStart(),
            ToDate = _dateRange?.End?.ToLocalUtcEndInclusive()
        };
        request.MapState(state, "OrderNumber desc");
        var response = await ProductionOrderService.SearchProductionOrdersAsync(request);
        if (response.Status)
            return response.ToGridData();
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            return new();
        }
    }
    /// <summary>
    /// The field must be assigned before the reload, because ServerReload reads _searchString
    /// rather than taking the text as an argument.
    /// </summary>
    private async Task OnSearchAsync(string text)
    {
        _searchString = text;
        await _dataGrid.ReloadServerData();
    }

    private async Task OnStatusChanged(string status)
    {
        _selectedStatus = status;
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// This handler takes no argument, so it depends on _dateRange already holding the new range
    /// when the reload runs.
    /// </summary>
    private async Task OnDateRangeChanged()
    {
        await _dataGrid.ReloadServerData();
    }

    /// <summary>
    /// All three filters are reset first, so a single reload fetches the unfiltered list.
    /// </summary>
    private async Task OnClearFiltersAsync()
    {
        _searchString = string.Empty;
        _selectedStatus = string.Empty;
        _dateRange = null;
        await _dataGrid.ReloadServerData();
    }

    private async Task OpenCreateDialog()
    {
        // A null OrderId is passed here, whereas the view dialog passes a real id together with
        // ReadOnly.
        var parameters = new DialogParameters { { "OrderId", null } };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<ProductionOrderFormDialog>("Nueva Orden de Producción", parameters, options);
        var result = await dialog.Result;
        
        // The grid reloads only when the dialog returns a result that was not cancelled.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenViewDialog(Guid orderId)
    {
        var parameters = new DialogParameters { { "OrderId", orderId }, { "ReadOnly", true } };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraSmall,
            FullWidth = true
        };

        // The result of this read-only dialog is not awaited, and the grid is not reloaded
        // afterwards.
        await DialogService.ShowAsync<ProductionOrderFormDialog>("Ver Orden de Producción", parameters, options);
    }

    private async Task OpenCompleteDialog(Guid orderId)
    {
        var parameters = new DialogParameters { { "OrderId", orderId } };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<CompleteProductionOrderDialog>("Completar Orden", parameters, options);
        var result = await dialog.Result;
        
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task CancelOrder(Guid orderId)
    {
        var parameters = new DialogParameters
        {
            { "ContentText", "¿Está seguro de que desea descartar/cancelar esta orden de producción?" },
            { "ButtonText", "Descartar" },
            { "Color", Color.Error },
            { "ShowWarning", true }
        };
        var options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.Small };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Acción", parameters, options);
        var result = await dialog.Result;
        // The status update is sent only after the confirmation dialog returns a non-cancelled
        // result. The order is moved to the "Cancelled" code with a fixed note.
        if (result is not null && !result.Canceled)
        {
            var request = new UpdateProductionOrderStatusRequest
            {
                OrderId = orderId,
                NewStatusCode = "Cancelled",
                Notes = "Cancelada desde el listado"
            };

            var response = await ProductionOrderService.UpdateStatusAsync(request);
            if (response.Status)
            {
                Snackbar.Add("Orden de producción descartada/cancelada correctamente", Severity.Success);
                await _dataGrid.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }
        }
    }

    private Color GetStatusColor(string? status)
    {
        // Both PascalCase codes and upper snake-case codes are matched, but "Planned" and
        // "PartiallyCompleted" are matched only in PascalCase. For example, "IN_PROGRESS" gives
        // Primary, while "PLANNED" falls through to Default.
        return status switch
        {
            "Draft" or "DRAFT" => Color.Warning,
            "Planned" => Color.Default,
            "InProgress" or "IN_PROGRESS" => Color.Primary,
            "PartiallyCompleted" => Color.Info,
            "Completed" or "COMPLETED" => Color.Success,
            "Cancelled" or "CANCELLED" => Color.Error,
            _ => Color.Default
        };
    }

    private string? GetStatusText(string? status)
    {
        // An unmatched code is returned unchanged, so "Closed" displays as "Closed", and a null
        // status stays null.
        return status switch
        {
            "Draft" or "DRAFT" => "Pendiente",
            "Planned" => "Planificada",
            "InProgress" or "IN_PROGRESS" => "En Progreso",
            "PartiallyCompleted" => "Parcialmente Completada",
            "Completed" or "COMPLETED" => "Completada",
            "Cancelled" or "CANCELLED" => "Cancelada",
            _ => status
        };
    }
}
