/*
 * Drives a company administration page in which filter fields feed a server-paged MudDataGrid,
 * dialogs create, edit and delete companies, and the current result set can be downloaded as a
 * PDF. Every filter change, cleared filter set or successful dialog ends in ReloadServerData,
 * which makes the grid call ServerReload to build a SearchCompanyRequest from the stored filter
 * values and the grid's paging and sort state. Permissions are loaded once at initialization and
 * checked again before export.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Syrilix.ERP.Client.Services;
using Syrilix.Authorization.Contracts;
using Microsoft.JSInterop;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Components.Pages.Admin.Company;

namespace Syrilix.ERP.Desk.Components.Pages.SysAdmin.Companies;

public partial class Companies : ComponentBase
{
    /// <summary>
    /// Grid instance that every reload goes through; ExportToPdf tolerates it being null, while the
    /// other handlers dereference it with the null-forgiving operator and assume it is set.
    /// </summary>
    private MudDataGrid<CompanyItem>? _dataGrid;

    [Inject] private ICompanyService CompanyService { get; set; } = null!;
    [Inject] private IReportService ReportService { get; set; } = null!;
    [Inject] private IPermissionService PermissionService { get; set; } = null!;
    [Inject] private ISnackbar Snackbar { get; set; } = null!;
    [Inject] private IDialogService DialogService { get; set; } = null!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;

    private string? _searchName;
    private string? _searchCuit;
    private string? _searchCity;
    private string? _searchState;

    protected override async Task OnInitializedAsync()
    {
        try 
        { 
            // A failure here is reported in an error snackbar with the exception message, and the
            // page still initializes.
            await PermissionService.LoadPermissionsAsync(); 
        }
        catch (Exception ex) 
        { 
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message); 
        }
    }

    /// <summary>
    /// Each filter handler stores its new text before reloading, because ServerReload reads the
    /// stored field rather than the argument.
    /// </summary>
    private async Task OnNameChanged(string value)
    {
        _searchName = value;
        await _dataGrid!.ReloadServerData();
    }

    private async Task OnCuitChanged(string value)
    {
        _searchCuit = value;
        await _dataGrid!.ReloadServerData();
    }

    private async Task OnCityChanged(string value)
    {
        _searchCity = value;
        await _dataGrid!.ReloadServerData();
    }

    private async Task OnStateChanged(string value)
    {
        _searchState = value;
        await _dataGrid!.ReloadServerData();
    }

    /// <summary>
    /// All filters are reset before a single reload, so the grid queries the server once instead of
    /// once per field.
    /// </summary>
    private async Task OnClearFiltersAsync()
    {
        _searchName = null;
        _searchCuit = null;
        _searchCity = null;
        _searchState = null;
        await _dataGrid!.ReloadServerData();
    }

    /// <summary>
    /// Callback the grid runs on each reload; it turns the current filter fields into a search
    /// request and converts the service response into grid rows and totals.
    /// </summary>
    private async Task<GridData<CompanyItem>> ServerReload(GridState<CompanyItem> state, CancellationToken ct)
    {
        var request = new SearchCompanyRequest
        {
            Name = _searchName,
            CUIT = _searchCuit
        };
        // Copies the grid's paging and sort state into the request, passing "Id desc" as the
        // default ordering.
        request.MapState(state, "Id desc");

        var response = await CompanyService.SearchCompaniesAsync(request);
        return response.ToGridData();
    }

    private async Task OpenCreateDialog()
    {
        // Uses the same form dialog as OpenEditDialog, but with a null CompanyId where the edit
        // path passes the selected id.
        var parameters = new DialogParameters { ["CompanyId"] = null! };
        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall, FullWidth = true };
        var dialog = await DialogService.ShowAsync<CompanyFormDialog>("Nueva Compañía", parameters, options);
        var result = await dialog.Result;

        // The grid is reloaded only when the dialog returns a result that is not cancelled;
        // closing or cancelling leaves the rows as they are.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid!.ReloadServerData();
        }
    }

    private async Task OpenEditDialog(Guid companyId)
    {
        var parameters = new DialogParameters { ["CompanyId"] = companyId };
        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall, FullWidth = true };
        var dialog = await DialogService.ShowAsync<CompanyFormDialog>("Editar Compañía", parameters, options);
        var result = await dialog.Result;

        if (result is not null && !result.Canceled)
        {
            await _dataGrid!.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(Guid companyId)
    {
        var parameters = new DialogParameters 
        { 
            ["ContentText"] = "¿Está seguro de que desea eliminar esta compañía?",
            ["ButtonText"] = "Eliminar",
            ["Color"] = Color.Error
        };

        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraSmall, FullWidth = true };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
        var result = await dialog.Result;

        // Deletion runs only after confirmation. The response's Status flag then decides between
        // reloading the grid and showing the server's error, with a generic message when no error
        // text comes back.
        if (result is not null && !result.Canceled)
        {
            var response = await CompanyService.DeleteCompanyAsync(companyId);
            if (response.Status)
            {
                Snackbar.Add("Compañía eliminada correctamente", Severity.Success);
                await _dataGrid!.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar compañía", Severity.Error);
            }
        }
    }


    private async Task ExportToPdf()
    {
        if (!PermissionService.HasPermission("SYS_COMPANY", PermissionAction.Export))
        {
            Snackbar.Add("No tiene permisos para exportar compañías.", Severity.Error);
            return;
        }

        // Asks the grid for its full server item set rather than the rows of the visible page;
        // with no grid, an empty list leads to the nothing-to-export warning.
        var filteredItems = _dataGrid is null ? new List<CompanyItem>() : await _dataGrid.AllServerItemsAsync();
        
        if (!filteredItems.Any())
        {
            Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "compañías");
            return;
        }

        try
        {
            Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

            var headers = new List<string> { "ID", "Nombre", "CUIT", "Ciudad", "Provincia", "Teléfono", "Email" };
            // Each row must keep the same column order as headers, seven values per company.
            var rows = filteredItems.Select(c => new List<string>
            {
                c.CompanyId.ToString(),
                c.Name,
                c.CUIT,
                c.City,
                c.State,
                c.Phone,
                c.Email
            }).ToList();

            var pdfData = await ReportService.GenerateGenericListPdfAsync(
                "companies", 
                "LISTADO DE COMPAÑÍAS", 
                "Listado_Companias", 
                headers, 
                rows);

            // A null or empty byte array counts as a generation failure.
            if (pdfData is not null && pdfData.Length > 0)
            {
                // The name carries the local time to the second, for example
                // Listado_Companias_yyyyMMdd_HHmmss.pdf, so exports made in the same second share
                // a name.
                var fileName = $"Listado_Companias_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
                // The download relies on a JavaScript function called fileDownload.downloadFile
                // being available in the browser; if it is missing, the call throws and the catch
                // below reports it.
                await JsRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfData, fileName, "application/pdf");
                Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
            }
            else
            {
                Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
        }
    }
}
