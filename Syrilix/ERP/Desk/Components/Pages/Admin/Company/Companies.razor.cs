/*
 * Shows a server-paged admin table of companies. The table calls LoadServerData whenever it needs
 * a page, and that method first refreshes the company quota, then fetches one page filtered by the
 * current search text. Creating, editing and deleting go through a form dialog or a confirmation
 * box. On success each one reloads the table and reinitializes the shared CompanyContextState from
 * CompanyService, so that state is rebuilt from the service after every change. The quota read
 * during loading is what gates creation.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services;
using Syrilix.ERP.Models.Admin.Company;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.Shared.Messages;

using Syrilix.Shared.Models;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Company;

[Route("/admin/companies")]
public partial class Companies : ComponentBase
{
    [Inject] private ICompanyService CompanyService { get; set; } = default!;
    [Inject] private IDialogService DialogService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private CompanyContextState CompanyContextState { get; set; } = default!;

    /// <summary>
    /// Bound by the markup's table reference, so it is only usable after the first render.
    /// </summary>
    private MudTable<CompanyItem> _table = null!;
    private bool _isLoading;
    /// <summary>
    /// Only overwritten by a successful quota call, so a failed call keeps the previous value, or
    /// null before any success.
    /// </summary>
    private CompanyQuotaResponse? _quota;
    private string _searchString = string.Empty;

    private async Task<TableData<CompanyItem>> LoadServerData(TableState state, CancellationToken ct)
    {
        // The flag is cleared in the finally block, so it resets on the success, failure and
        // exception paths.
        _isLoading = true;
        try
        {
            // Cargar cupo comercial de empresas/CUITs
            var quotaResult = await CompanyService.GetCompanyQuotaAsync(ct);
            if (quotaResult != null && quotaResult.Status && quotaResult.Data != null)
            {
                _quota = quotaResult.Data;
            }

            // The table's page number and size are passed unchanged, so the paging base is
            // whatever the service and table share.
            var request = new SearchCompanyRequest
            {
                SearchTerm = _searchString,
                PageIndex = state.Page,
                PageSize = state.PageSize
            };

            var result = await CompanyService.SearchCompaniesAsync(request, ct);
            if (result.Status && result.Data != null)
            {
                return new TableData<CompanyItem>
                {
                    Items = result.Data.Items,
                    TotalItems = result.Data.TotalCount
                };
            }

            // When the service gives no message, generic text is shown; an empty page with zero
            // total keeps the table renderable.
            Snackbar.Add(result.Message ?? "Error al cargar la lista de empresas.", Severity.Error);
            return new TableData<CompanyItem> { Items = Array.Empty<CompanyItem>(), TotalItems = 0 };
        }
        catch (Exception ex)
        {
            // Catches failures from either call, including the quota call, and still returns an
            // empty page.
            Snackbar.Add("Error en el servidor: " + ex.Message, Severity.Error);
            return new TableData<CompanyItem> { Items = Array.Empty<CompanyItem>(), TotalItems = 0 };
        }
        finally
        {
            _isLoading = false;
            // Goes through InvokeAsync so the re-render runs on the component's dispatcher after
            // the awaited calls.
            await InvokeAsync(StateHasChanged);
        }
    }

    private void OnSearch(string text)
    {
        // Must be set before the reload, because LoadServerData reads it to build the request.
        _searchString = text;
        _table.ReloadServerData();
    }

    private async Task CreateCompanyAsync()
    {
        // Blocks only when a quota is known and reports the limit; with a null quota the dialog
        // still opens.
        if (_quota?.IsLimitReached == true)
        {
            Snackbar.Add("Ha alcanzado el límite de razones sociales / CUITs activos de su plan. Solicite un add-on o ampliación de plan para agregar otra empresa.", Severity.Warning);
            return;
        }

        var parameters = new DialogParameters<CompanyFormDialog>
        {
            { x => x.CompanyId, null! }
        };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            CloseButton = true,
            CloseOnEscapeKey = true
        };

        var dialog = await DialogService.ShowAsync<CompanyFormDialog>("Nueva Empresa (CUIT)", parameters, options);
        var result = await dialog.Result;

        // A closed dialog with no result or a cancel leaves the table and context unchanged.
        if (result != null && !result.Canceled)
        {
            await _table.ReloadServerData();
            await CompanyContextState.InitializeAsync(CompanyService);
        }
    }

    private async Task EditCompanyAsync(CompanyItem company)
    {
        var parameters = new DialogParameters<CompanyFormDialog>
        {
            { x => x.CompanyId, company.CompanyId }
        };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.ExtraExtraLarge,
            FullWidth = true,
            CloseButton = true,
            CloseOnEscapeKey = true
        };

        var dialog = await DialogService.ShowAsync<CompanyFormDialog>("Editar Firma: " + company.Name, parameters, options);
        var result = await dialog.Result;

        if (result != null && !result.Canceled)
        {
            await _table.ReloadServerData();
            await CompanyContextState.InitializeAsync(CompanyService);
        }
    }

    private async Task DeleteCompanyAsync(CompanyItem company)
    {
        var confirm = await DialogService.ShowMessageBoxAsync(
            "Eliminar / Desactivar Empresa",
            $"¿Está seguro de que desea eliminar o desactivar la razón social '{company.Name}' (CUIT: {company.CUIT})?",
            Msg.Get(Err.Dialog.BtnConfirmDelete),
            cancelText: Msg.Get(Err.Dialog.BtnCancel)
        );

        // The message box returns a nullable bool, so only an explicit true proceeds.
        if (confirm == true)
        {
            var result = await CompanyService.DeleteCompanyAsync(company.CompanyId);
            if (result.Status)
            {
                Snackbar.Add("Empresa eliminada / desactivada exitosamente.", Severity.Success);
                await _table.ReloadServerData();
                await CompanyContextState.InitializeAsync(CompanyService);
            }
            else
            {
                // On failure nothing is reloaded, so the row stays as displayed.
                Snackbar.Add(result.Message ?? "No se pudo eliminar la empresa.", Severity.Error);
            }
        }
    }
}
