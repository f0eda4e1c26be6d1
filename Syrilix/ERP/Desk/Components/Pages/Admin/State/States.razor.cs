/*
 * A Blazor admin page that lists provinces in a server-paged MudBlazor grid, with create, edit,
 * delete and PDF export. The grid fetches each page through ServerReload, which sends the search
 * text together with the grid's paging and sorting to the state client. Create and edit open the
 * same form dialog, and delete asks for confirmation first. Each dialog that closes with a
 * non-cancelled result reloads the grid, so _dataGrid must refer to the rendered grid before any
 * of these actions run. Export first checks a permission through the permission service, whose
 * permissions are loaded when the page initializes.
 */
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.States;
using StateItem = Syrilix.Tenant.Models.Admin.State.StateItem;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.State;

[Route("/admin/states")]
public partial class States : ComponentBase
{
    [Inject]
    private IAdminStateClient StateService { get; set; } = default!;

    [Inject]
    private IReportService ReportService { get; set; } = default!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = default!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;

    [Inject]
    private IDialogService DialogService { get; set; } = default!;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    /// <summary>
    /// Starts as default! and must be attached to the rendered grid, since the dialog and export
    /// methods call ReloadServerData and AllServerItemsAsync on it.
    /// </summary>
    private MudDataGrid<StateItem> _dataGrid = default!;
    /// <summary>
    /// Sent as the Name filter on every reload and starts empty.
    /// </summary>
    private string _searchString = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        // A failed permission load is reported in a snackbar instead of thrown, so the page still
        // renders, and later permission checks see whatever the service holds.
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<StateItem>> ServerReload(GridState<StateItem> state, CancellationToken ct)
    {
        var query = new SearchStateRequest
        {
            Name = _searchString
        };

        // Copies the grid's paging and sorting into the query, with "Id desc" given as the sort
        // argument.
        query.MapState(state, "Id desc");

        // Forwarding the grid's token lets a superseded load be cancelled.
        var response = await StateService.SearchStatesAsync(query, ct: ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // On failure the error is shown and an empty GridData is returned, so the grid shows no
        // rows instead of faulting.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<StateItem>();
    }

    private async Task OpenCreateDialog()
    {
        // Differs from OpenEditDialog only in passing a null StateId and in the dialog title.
        var parameters = new DialogParameters<StateFormDialog>
        {
            { x => x.StateId, null }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<StateFormDialog>("Nueva Provincia", parameters, options);
        var result = await dialog.Result;

        // The grid reloads only when the dialog closes with a non-null, non-cancelled result.
        if (result != null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenEditDialog(Guid stateId)
    {
        var parameters = new DialogParameters<StateFormDialog>
        {
            { x => x.StateId, stateId }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true
        };

        var dialog = await DialogService.ShowAsync<StateFormDialog>("Editar Provincia", parameters, options);
        var result = await dialog.Result;

        if (result != null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenDeleteDialog(Guid stateId)
    {
        var parameters = new DialogParameters<ConfirmDialog>
        {
            { x => x.ContentText, "¿Está seguro de que desea eliminar esta provincia?" },
            { x => x.ButtonText, "Eliminar" },
            { x => x.Color, Color.Error }
        };

        var options = new DialogOptions { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true };
        var dialog = await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options);
        var result = await dialog.Result;

        // Nothing is deleted unless the user confirms, and the grid reloads only if the server
        // reports success.
        if (result != null && !result.Canceled)
        {
            var response = await StateService.DeleteStateAsync(stateId);
            if (response.Status)
            {
                Snackbar.Add("Provincia eliminada correctamente", Severity.Success);
                await _dataGrid.ReloadServerData();
            }
            else
            {
                Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
            }
        }
    }

    private async Task ExportToPdf()
    {
        // The permission check runs before any items are fetched, so a user without the export
        // permission triggers no load.
        if (!PermissionService.HasPermission("SYS_STATE", PermissionAction.Export))
        {
            Snackbar.Add("No tiene permisos para exportar provincias.", Severity.Error);
            return;
        }

        var items = await _dataGrid.AllServerItemsAsync();

        // An empty item set stops the export with a warning before the report service is called.
        if (!items.Any())
        {
            Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "provincias");
            return;
        }

        try
        {
            Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

            var headers = new List<string> { "ID", "Nombre" };
            // Each row holds the StateId as a string and then the name, matching the two headers.
            var reportItems = items.Select(s => new List<string>
            {
                s.StateId.ToString(),
                s.Name
            }).ToList();

            byte[] pdfBytes = await ReportService.GenerateGenericListPdfAsync(
                "states", 
                "LISTADO DE PROVINCIAS", 
                $"Listado_Provincias", 
                headers, 
                reportItems);

            // A null or zero-length result counts as a failure, so only a non-empty byte array is
            // sent to the browser.
            if (pdfBytes != null && pdfBytes.Length > 0)
            {
                // The local timestamp in yyyyMMdd_HHmmss form gives exports made in different
                // seconds different file names.
                string fileName = $"Listado_Provincias_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
                await JsRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfBytes, fileName, "application/pdf");
                Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
            }
            else
            {
                Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
            }
        }
        catch (Exception ex)
        {
            // Any exception from report generation or the browser download is caught here and
            // shown with its message.
            Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
        }
    }
}
