/*
 * Code-behind for a unit management page that shows units in a MudDataGrid loaded from the server.
 * ServerReload merges the toolbar search text or the Name column filter with the status filter
 * into a SearchUnitRequest, maps the grid state onto it, and returns the rows, or an empty set on
 * failure. The toolbar, status and clear handlers first update the shared _searchString and
 * _status fields and then ask the grid to reload, so ServerReload sees the new values. The create,
 * edit and delete dialogs reload the grid only when the user does not cancel.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Units;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Unit;

/// <summary>
/// Logic for the Unit management page.
/// Handles data filtering, pagination, and CRUD operations.
/// </summary>
public partial class Units
{
    [Inject]
    private IAdminUnitClient UnitService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private MudDataGrid<UnitItem> _dataGrid = null!;

    private string? _searchString = null;
    /// <summary>
    /// Starts as true, and OnClearFiltersAsync resets it to true rather than null.
    /// </summary>
    private bool? _status = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            // A failed permission load only shows a snackbar, so the page still renders.
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    // --- LÓGICA DE DATOS ---
    private async Task<GridData<UnitItem>> ServerReload(GridState<UnitItem> state, CancellationToken ct)
    {
        try
        {
            // 1. OBTENER TEXTO DIRECTAMENTE DEL FILTRO
            // Buscamos el filtro de la columna "Name"
            var nameFilterDefinition = state.FilterDefinitions.FirstOrDefault(f => f.Column?.PropertyName == "Name");

            // This is null when there is no Name column filter or when it has no value.
            string? filterText = nameFilterDefinition?.Value?.ToString();

            // 2. DECIDIR QUÉ TEXTO USAR (Filtro vs Toolbar)
            // Si la barra superior tiene texto, usamos ese. Si no, usamos el del filtro.
            string? effectiveSearch = !string.IsNullOrEmpty(_searchString) ? _searchString : filterText;

            var request = new SearchUnitRequest
            {
                Name = effectiveSearch, // Usamos el texto unificado
                Active = _status,
            };

            // 3. Mapear Ordenamiento
            request.MapState(state, defaultSort: "Id desc");

            // The grid's cancellation token is passed through so the search call can be cancelled.
            var response = await UnitService.SearchUnitsAsync(request, ct: ct);

            if (response.Status)
            {
                return response.ToGridData();
            }

            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            // Returns an empty result after the error snackbar, so the grid shows no rows and does
            // not throw.
            return new GridData<UnitItem>();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
            return new GridData<UnitItem>();
        }
    }

    private Task OnSearchAsync()
    {
        // Al llamar a esto, se disparará ServerReload automáticamente
        // ServerReload leerá tanto el _searchString (Toolbar) como el FilterDefinition (Columna)
        return _dataGrid.ReloadServerData();
    }

    private async Task OnStatusChanged(bool? status)
    {
        // Stored before the reload because ServerReload reads _status rather than taking it as a
        // parameter.
        _status = status;
        await _dataGrid.ReloadServerData();
    }

    private async Task OnClearFiltersAsync()
    {
        _searchString = null;
        _status = true;
        await _dataGrid.ReloadServerData();
    }

    // --- CRUD ACTIONS ---

    private async Task OpenCreateDialog()
    {
        // UnitFormDialog handles both create and edit. Here UnitId is null, while OpenEditDialog
        // passes the row's Guid.
        var parameters = new DialogParameters<UnitFormDialog>
            {
                { x => x.UnitId, null }
            };

        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<UnitFormDialog>("Nueva Unidad", parameters, options);
        var result = await dialog.Result;

        // A null or cancelled result leaves the grid untouched.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenEditDialog(Guid unitId)
    {
        // Usamos el Guid recibido desde la columna
        var parameters = new DialogParameters<UnitFormDialog>
            {
                { x => x.UnitId, unitId }
            };

        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<UnitFormDialog>("Editar Unidad", parameters, options);
        var result = await dialog.Result;

        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(Guid unitId)
    {
        // Untyped parameters keyed by the ConfirmDialog property names through nameof.
        var parameters = new DialogParameters
            {
                { nameof(ConfirmDialog.ContentText), "¿Está seguro de que desea eliminar esta unidad?" },
                { nameof(ConfirmDialog.ButtonText), "Eliminar" },
                { nameof(ConfirmDialog.Color), Color.Error }
            };

        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
        var result = await dialog.Result;

        if (result is not null && !result.Canceled)
        {
            // The delete runs only after confirmation. On failure, the service error is shown and
            // the grid is not reloaded.
            var response = await UnitService.DeleteUnitAsync(unitId);
            if (response.Status)
            {
                Snackbar.Add("Unidad eliminada correctamente", Severity.Success);
                await _dataGrid.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }
        }
    }
}
