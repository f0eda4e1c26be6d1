/*
 * Lists pastry orders in a server-paged grid sorted by order number, newest first, by default.
 * Create, view and complete all open the same order dialog with different parameters. The grid
 * reloads after a confirmed dialog or a successful cancellation. Two static maps turn status codes
 * into chip colors and display text.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Production.PastryOrder;
using Syrilix.Shared.Messages;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

/// <summary>
/// Listado de encargos de pastelería: alta con seña, detalle, entrega y cancelación.
/// </summary>
[Route("/production/pastry-orders")]
public partial class PastryOrders : ComponentBase
{
    [Inject] private IPastryOrderService PastryOrderService { get; set; } = null!;
    [Inject] private IPermissionService PermissionService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;

    private MudDataGrid<PastryOrderSummaryDto> _dataGrid = null!;

    protected override async Task OnInitializedAsync()
    {
        // A permission load failure only shows a message, and the page still renders.
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<PastryOrderSummaryDto>> ServerReload(GridState<PastryOrderSummaryDto> state, CancellationToken ct)
    {
        var request = new SearchPastryOrderRequest();
        // "OrderNumber desc" is passed as the default sort for the grid state.
        request.MapState(state, "OrderNumber desc");
        var response = await PastryOrderService.SearchPastryOrdersAsync(request, ct);
        if (response.Status)
            return response.ToGridData();

        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        // An empty result clears the grid after a failed search.
        return new();
    }

    private async Task OpenCreateDialog()
    {
        // A null OrderId tells the shared dialog to create a new order.
        await ShowDialogAsync("Nuevo Encargo", new DialogParameters { { "OrderId", null } });
    }

    private async Task OpenViewDialog(Guid orderId)
    {
        await ShowDialogAsync("Detalle de Encargo", new DialogParameters { { "OrderId", orderId } });
    }

    private async Task OpenCompleteDialog(Guid orderId)
    {
        // IsCompletion is set only here, so the dialog opens in its delivery mode for an existing
        // order.
        await ShowDialogAsync("Completar y Entregar Encargo", new DialogParameters { { "OrderId", orderId }, { "IsCompletion", true } });
    }

    private async Task ShowDialogAsync(string title, DialogParameters parameters)
    {
        var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
        var dialog = await DialogService.ShowAsync<PastryOrderDialog>(title, parameters, options);
        var result = await dialog.Result;

        // The grid reloads only when the dialog was confirmed.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task CancelOrder(Guid orderId)
    {
        if (!await DialogService.ConfirmAsync(Err.Dialog.ConfirmActionTitle, "¿Está seguro de que desea cancelar este encargo?"))
            return;

        // The status is sent as the literal "Cancelled", the same code that the two status maps
        // below recognize.
        var response = await PastryOrderService.UpdateStatusAsync(new UpdatePastryOrderStatusRequest { OrderId = orderId, StatusCode = "Cancelled" });
        if (response.Status)
        {
            Snackbar.Add("Encargo cancelado correctamente", Severity.Success);
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }

    /// <summary>
    /// Any status outside the four known codes, including null, gets Color.Default.
    /// </summary>
    private static Color GetStatusColor(string? status) => status switch
    {
        "Pending" => Color.Warning,
        "InProduction" => Color.Primary,
        "Completed" => Color.Success,
        "Cancelled" => Color.Error,
        _ => Color.Default
    };

    /// <summary>
    /// Unknown codes are shown as they are, and null stays null.
    /// </summary>
    private static string? GetStatusText(string? status) => status switch
    {
        "Pending" => "Pendiente",
        "InProduction" => "En Producción",
        "Completed" => "Entregado",
        "Cancelled" => "Cancelado",
        _ => status
    };
}
