/*
 * Manages points of sale from a list loaded in full by LoadAsync and filtered on the client by
 * QuickFilter, not paged on the server. Init loads permissions, initializes the station
 * configuration when no current POS is set, and then loads the list. Create first queries the
 * company to prefill DefaultCompanyId, while edit passes the selected item itself. A non-cancelled
 * dialog result or a successful delete reloads the whole list.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PointOfSale;

/// <summary>
/// Listado de puntos de venta: alta, edición y baja con su diálogo de configuración.
/// </summary>
public partial class PointOfSales
{
    [Inject]
    private IPointOfSaleServiceClient PosClient { get; set; } = null!;

    [Inject]
    private ICompanyService CompanyService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    [Inject]
    private Syrilix.ERP.Desk.Services.Pos.PosConfigurationService PosConfigService { get; set; } = null!;

    /// <summary>
    /// Replaced as a whole on each successful LoadAsync, and kept as is when a load fails.
    /// </summary>
    private List<PointOfSaleItem> _items = [];
    private bool _loading;
    private string? _searchString = null;

    /// <summary>
    /// Matches on Name ignoring case, so "caja" matches "Caja 1". An empty or whitespace search
    /// lets every item through.
    /// </summary>
    private Func<PointOfSaleItem, bool> QuickFilter => item =>
        string.IsNullOrWhiteSpace(_searchString) || item.Name.Contains(_searchString, StringComparison.OrdinalIgnoreCase);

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

        // "Esta PC" en el diálogo toma el ID de hardware que carga la configuración del puesto.
        if (PosConfigService.CurrentPos is null)
        {
            await PosConfigService.InitializeAsync();
        }

        // Runs after the POS configuration step, so the list loads even if loading permissions
        // failed.
        await LoadAsync();
    }

    private async Task LoadAsync()
    {
        _loading = true;
        var response = await PosClient.GetPointOfSalesAsync();
        if (response.Status)
        {
            // A null Data becomes an empty list, so the grid never binds to null.
            _items = response.Data ?? [];
        }
        else
        {
            // On failure the previous items stay on screen, and only the error is shown.
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
        _loading = false;
    }

    private async Task OpenCreateDialog()
    {
        var company = await CompanyService.GetCompanyAsync();
        // DefaultCompanyId is null when the company call fails or returns no data.
        var parameters = new DialogParameters<PointOfSaleDialog> { { x => x.DefaultCompanyId, company.Status ? company.Data?.CompanyId : null } };
        await OpenFormDialog(parameters);
    }

    private Task OpenEditDialog(PointOfSaleItem item) =>
        OpenFormDialog(new DialogParameters<PointOfSaleDialog> { { x => x.Item, item } });

    private async Task OpenFormDialog(DialogParameters<PointOfSaleDialog> parameters)
    {
        var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
        // No title is passed, so the dialog shows no title from this call.
        var dialog = await DialogService.ShowAsync<PointOfSaleDialog>(null, parameters, options);
        var result = await dialog.Result;

        // A null or cancelled result skips the reload.
        if (result is not null && !result.Canceled)
        {
            await LoadAsync();
        }
    }

    private async Task OpenDeleteDialog(Guid id)
    {
        // Nothing is deleted unless the user confirms.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar este punto de venta?"))
            return;

        var response = await PosClient.DeletePointOfSaleAsync(id);
        if (response.Status)
        {
            Snackbar.Add("Punto de venta eliminado correctamente", Severity.Success);
            // Success reloads the full list from the service rather than removing the row locally.
            await LoadAsync();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
