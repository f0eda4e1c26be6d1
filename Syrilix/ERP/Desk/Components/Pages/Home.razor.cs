using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Query;
using Syrilix.ERP.Desk.Services;

namespace Syrilix.ERP.Desk.Components.Pages;

/// <summary>Pantalla de inicio: saluda al usuario de la sesión, muestra la empresa activa y sus módulos, y el tablero de ventas (se recarga al cambiar de empresa).</summary>
public partial class Home : ComponentBase, IDisposable
{
    [Inject]
    private IAuthStateService AuthState { get; set; } = null!;

    [Inject]
    private CompanyContextState CompanyContext { get; set; } = null!;

    [Inject]
    private IQueryService QueryService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    private HomeDashboardResponse? _dashboard;

    private string UserName => AuthState.CurrentUser?.FullName ?? AuthState.CurrentUser?.UserName ?? string.Empty;

    /// <summary>
    /// The user's own company name is shown only when it is not empty and no company is picked in
    /// the context. Otherwise the selected company's name is shown.
    /// </summary>
    private string CompanyName => AuthState.CurrentUser?.CompanyName is { Length: > 0 } name && CompanyContext.SelectedCompanyId is null
        ? name
        : CompanyContext.SelectedCompanyName;

    protected override async Task OnInitializedAsync()
    {
        AuthState.OnUserChanged += Refresh;
        CompanyContext.OnChange += HandleCompanyChanged;
        await LoadDashboardAsync();
    }

    /// <summary>
    /// Handlers go through InvokeAsync because the events may be raised off the component's
    /// dispatcher.
    /// </summary>
    private void Refresh() => InvokeAsync(StateHasChanged);

    private void HandleCompanyChanged() => InvokeAsync(LoadDashboardAsync);

    /// <summary>Carga el tablero de inicio (ventas del mes y de hoy, stock bajo, últimas ventas, productos más vendidos, auditoría y gráficos).</summary>
    private async Task LoadDashboardAsync()
    {
        // The local UTC offset is sent in minutes; UTC-3, for example, gives -180.
        var response = await QueryService.GetHomeDashboardAsync((int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes);
        if (response.Status)
        {
            _dashboard = response.Data;
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
        // Needed because this also runs from the company-change event, outside the lifecycle
        // render.
        StateHasChanged();
    }

    public void Dispose()
    {
        // Unsubscribing stops the services from calling into a disposed component.
        AuthState.OnUserChanged -= Refresh;
        CompanyContext.OnChange -= HandleCompanyChanged;
    }
}
