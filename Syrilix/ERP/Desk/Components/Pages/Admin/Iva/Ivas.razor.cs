/*
 * Lists VAT rates in a server-paged MudDataGrid fed by IAdminIvaClient and filtered by the search
 * text. Create and edit share OpenFormDialog, which passes a null IvaId for a new rate or the int
 * id to edit. It reloads the grid only when the dialog was not cancelled. Delete asks for
 * confirmation first and reloads only on success. Permission loading on init reports failures
 * without blocking the page.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Iva;

/// <summary>
/// Listado de alícuotas de IVA: alta, edición y baja con su formulario.
/// </summary>
public partial class Ivas
{
    [Inject]
    private IAdminIvaClient IvaService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private MudDataGrid<IvaItem> _dataGrid = null!;

    /// <summary>
    /// Read at each ServerReload, so a new value takes effect only when OnSearchAsync reloads the
    /// grid.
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

    private async Task<GridData<IvaItem>> ServerReload(GridState<IvaItem> state, CancellationToken ct)
    {
        var request = new SearchIvaRequest { Name = _searchString };
        // Copies the grid's paging and sorting onto the request, with "Id desc" passed as
        // defaultSort.
        request.MapState(state, defaultSort: "Id desc");

        // The cancellation token goes in as a named argument, so any other optional parameters
        // keep their defaults.
        var response = await IvaService.SearchIvasAsync(request, ct: ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // A failed search shows the error and leaves the grid with an empty GridData.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<IvaItem>();
    }

    private Task OnSearchAsync() => _dataGrid.ReloadServerData();

    private Task OpenCreateDialog() => OpenFormDialog("Nueva Alícuota de IVA", null);

    private Task OpenEditDialog(int ivaId) => OpenFormDialog("Editar Alícuota de IVA", ivaId);

    private async Task OpenFormDialog(string title, int? ivaId)
    {
        // IvaId is null for a new rate, as passed by OpenCreateDialog, and the id for an edit.
        var parameters = new DialogParameters<IvaFormDialog> { { x => x.IvaId, ivaId } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<IvaFormDialog>(title, parameters, options);
        // Awaiting Result suspends this method until the dialog closes.
        var result = await dialog.Result;

        // A null or cancelled result skips the reload, so closing the form without saving keeps
        // the current page.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(int ivaId)
    {
        // The delete call runs only if the user confirms.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar esta alícuota de IVA?"))
            return;

        var response = await IvaService.DeleteIvaAsync(ivaId);
        if (response.Status)
        {
            Snackbar.Add("Alícuota de IVA eliminada correctamente", Severity.Success);
            // The grid reloads only after success, so a failed delete leaves the rows as they
            // were.
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
