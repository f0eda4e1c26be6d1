/*
 * Lists price lists in a server-paged MudDataGrid fed by IPriceListService and filtered by the
 * Term search text. Create and edit both use OpenFormDialog with a non-nullable Guid.
 * OpenCreateDialog passes Guid.Empty where edit passes the list's id. The grid reloads when the
 * dialog returns a non-cancelled result. Delete confirms first and reloads only on success, while
 * a failed search shows the error and yields an empty page.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PriceList;

/// <summary>
/// Listado de listas de precios: alta, edición y baja con su formulario, y el acceso a los items de cada lista.
/// </summary>
public partial class PriceLists
{
    [Inject]
    private IPriceListService PriceListService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private MudDataGrid<PriceListSummaryDto> _dataGrid = null!;

    /// <summary>
    /// ServerReload reads this value as Term on each reload, so edits take effect after
    /// OnSearchAsync.
    /// </summary>
    private string? _searchString = null;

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

    private async Task<GridData<PriceListSummaryDto>> ServerReload(GridState<PriceListSummaryDto> state, CancellationToken ct)
    {
        var request = new SearchPriceListRequest { Term = _searchString };
        // Copies paging and sorting from the grid state onto the request, with "Id desc" given as
        // defaultSort.
        request.MapState(state, defaultSort: "Id desc");

        var response = await PriceListService.SearchPriceListsAsync(request, ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // A failed search shows the error and returns an empty GridData instead of throwing.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<PriceListSummaryDto>();
    }

    private Task OnSearchAsync() => _dataGrid.ReloadServerData();

    /// <summary>
    /// Guid.Empty stands in for "no id" because PriceListId is passed as a plain Guid rather than a
    /// nullable one.
    /// </summary>
    private Task OpenCreateDialog() => OpenFormDialog("Nueva Lista de Precios", Guid.Empty);

    private Task OpenEditDialog(Guid priceListId) => OpenFormDialog("Editar Lista de Precios", priceListId);

    private async Task OpenFormDialog(string title, Guid priceListId)
    {
        var parameters = new DialogParameters<PriceListFormDialog> { { x => x.PriceListId, priceListId } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<PriceListFormDialog>(title, parameters, options);
        // Awaiting Result holds this method until the dialog closes.
        var result = await dialog.Result;

        // A null or cancelled result leaves the grid untouched.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(Guid priceListId)
    {
        // The delete call runs only after confirmation.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar esta lista de precios?"))
            return;

        var response = await PriceListService.DeleteAsync(priceListId);
        if (response.Status)
        {
            Snackbar.Add("Lista de precios eliminada correctamente", Severity.Success);
            // The grid reloads only on success, so a failed delete leaves the rows on screen.
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
