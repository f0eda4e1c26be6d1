/*
 * Lists production formulas in a MudBlazor data grid whose server data is filtered by a name
 * search, with create, edit and delete done through dialogs. ServerReload turns the current grid
 * state and the shared _searchString into a search request, and the search and clear handlers
 * change that field before forcing a reload. Create and edit open the same form dialog and differ
 * only in the FormulaId parameter. Delete asks for confirmation, calls the service, and reloads
 * only when the service reports success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.Shared.Messages;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Production;

[Route("/production/formulas-legacy")]
public partial class ProductionFormulas : ComponentBase
{
    /// <summary>
    /// Every handler that changes the filter or the data calls ReloadServerData on this grid.
    /// </summary>
    private MudDataGrid<ProductionFormulaSummaryDto> _dataGrid = default!;
    [Inject]
    private IProductionFormulaService ProductionFormulaService { get; set; } = default!;
    [Inject]
    private IPermissionService PermissionService { get; set; } = default!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject]
    private IDialogService DialogService { get; set; } = default!;
    /// <summary>
    /// Holds the name filter shared by the search handlers and ServerReload. It starts as an empty
    /// string, not null.
    /// </summary>
    private string _searchString = "";

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            // A failed permission load is only reported, so the page still initializes.
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<ProductionFormulaSummaryDto>> ServerReload(GridState<ProductionFormulaSummaryDto> state, CancellationToken ct)
    {
        var request = new SearchProductionFormulaRequest
        {
            Name = _searchString
        };

        // MapState gets the grid state plus the fixed order string "FormulaId desc".
        request.MapState(state, "FormulaId desc");

        var result = await ProductionFormulaService.SearchProductionFormulasAsync(request);

        if (result.Status)
        {
            return result.ToGridData<ProductionFormulaSummaryDto>();
        }
        else
        {
            // On failure an empty GridData is returned, so the grid shows no rows instead of
            // failing the load.
            Snackbar.Add(result.Error.ErrorMessage, Severity.Error);
            return new GridData<ProductionFormulaSummaryDto>();
        }
    }

    private async Task OnSearchAsync(string text)
    {
        // The field is set before the reload because ServerReload reads it.
        _searchString = text;
        await _dataGrid.ReloadServerData();
    }

    private async Task OnClearFiltersAsync()
    {
        _searchString = string.Empty;
        await _dataGrid.ReloadServerData();
    }

    private async Task OpenCreateDialog()
    {
        // A null FormulaId is the only difference from OpenEditDialog, which passes the id to the
        // same dialog type.
        var parameters = new DialogParameters
        {
            ["FormulaId"] = null
        };

        var options = new DialogOptions 
        { 
            MaxWidth = MaxWidth.ExtraExtraLarge, 
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<ProductionFormulaFormDialog>("Nueva Receta", parameters, options);
        var result = await dialog.Result;

        // A null or cancelled result leaves the grid untouched.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenEditDialog(Guid formulaId)
    {
        var parameters = new DialogParameters
        {
            ["FormulaId"] = formulaId
        };

        var options = new DialogOptions 
        { 
            MaxWidth = MaxWidth.ExtraExtraLarge, 
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<ProductionFormulaFormDialog>("Editar Receta", parameters, options);
        var result = await dialog.Result;

        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(Guid formulaId)
    {
        var parameters = new DialogParameters
        {
            ["ContentText"] = "¿Está seguro de que desea eliminar esta receta?",
            ["ButtonText"] = "Eliminar",
            ["Color"] = Color.Error
        };

        var options = new DialogOptions 
        { 
            MaxWidth = MaxWidth.ExtraExtraLarge, 
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
        var result = await dialog.Result;

        if (result is not null && !result.Canceled)
        {
            // The service is called only after the user confirms.
            var response = await ProductionFormulaService.DeleteAsync(formulaId);
            if (response.Status)
            {
                Snackbar.Add("Receta eliminada correctamente", Severity.Success);
                await _dataGrid.ReloadServerData();
            }
            else
            {
                // Uses a fixed message when the response carries no Error.
                Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar receta", Severity.Error);
            }
        }
    }
}
