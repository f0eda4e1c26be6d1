/*
 * Lists warehouses in a server-paged grid. The grid calls ServerReload with its paging and sort
 * state plus the search text. Create, edit and delete go through dialogs, and the grid reloads
 * after a confirmed change. Permissions are loaded once at initialization for the markup to use.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Warehouse;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Inventory.Warehouses;

/// <summary>
/// Listado de depósitos: alta, edición y baja con su formulario, y el stock mínimo y máximo de cada depósito.
/// </summary>
public partial class WarehouseList
{
    [Inject]
    private IWarehouseService WarehouseService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private MudDataGrid<WarehouseItem> _dataGrid = null!;

    private string? _searchString = null;

    protected override async Task OnInitializedAsync()
    {
        // A permission load failure only shows a message, and the page keeps rendering.
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<WarehouseItem>> ServerReload(GridState<WarehouseItem> state, CancellationToken ct)
    {
        var request = new SearchWarehouseRequest { Name = _searchString };
        // The grid's paging and sort state is copied onto the request, with "Id desc" passed as
        // the default sort.
        request.MapState(state, defaultSort: "Id desc");

        var response = await WarehouseService.SearchWarehousesAsync(request, ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        // An empty result clears the grid instead of leaving rows from the previous query.
        return new GridData<WarehouseItem>();
    }

    /// <summary>
    /// Reloading the grid makes it call ServerReload, which reads the current _searchString.
    /// </summary>
    private Task OnSearchAsync() => _dataGrid.ReloadServerData();

    private Task OpenCreateDialog() => OpenFormDialog("Nuevo Depósito", null);

    private Task OpenEditDialog(Guid warehouseId) => OpenFormDialog("Editar Depósito", warehouseId);

    private async Task OpenFormDialog(string title, Guid? warehouseId)
    {
        // A null id opens the form for a new warehouse, and an id opens it for editing that one.
        var parameters = new DialogParameters<WarehouseFormDialog> { { x => x.WarehouseId, warehouseId } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
        var dialog = await DialogService.ShowAsync<WarehouseFormDialog>(title, parameters, options);
        var result = await dialog.Result;

        // Only a confirmed form triggers a reload.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenStockConfigDialog(Guid warehouseId)
    {
        var parameters = new DialogParameters<WarehouseStockConfigDialog> { { x => x.WarehouseId, warehouseId } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
        // The dialog's result is not awaited, so the grid is not reloaded after it.
        await DialogService.ShowAsync<WarehouseStockConfigDialog>(null, parameters, options);
    }

    private async Task OpenDeleteDialog(Guid warehouseId)
    {
        // Nothing is deleted unless the user confirms.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar este depósito?"))
            return;

        var response = await WarehouseService.DeleteAsync(warehouseId);
        if (response.Status)
        {
            Snackbar.Add("Depósito eliminado correctamente", Severity.Success);
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
