using Microsoft.AspNetCore.Components;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services;

namespace Syrilix.ERP.Desk.Components.Pages;

/// <summary>Pantalla de inicio: saluda al usuario de la sesión y muestra la empresa activa y sus módulos.</summary>
public partial class Home : ComponentBase, IDisposable
{
    [Inject]
    private IAuthStateService AuthState { get; set; } = null!;

    [Inject]
    private CompanyContextState CompanyContext { get; set; } = null!;

    private string UserName => AuthState.CurrentUser?.FullName ?? AuthState.CurrentUser?.UserName ?? string.Empty;

    private string CompanyName => AuthState.CurrentUser?.CompanyName is { Length: > 0 } name && CompanyContext.SelectedCompanyId is null
        ? name
        : CompanyContext.SelectedCompanyName;

    protected override void OnInitialized()
    {
        AuthState.OnUserChanged += Refresh;
        CompanyContext.OnChange += Refresh;
    }

    private void Refresh() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        AuthState.OnUserChanged -= Refresh;
        CompanyContext.OnChange -= Refresh;
    }
}
