/*
 * Hosts the application shell and guards every page under it by session state. On init it
 * subscribes to auth, company, help and navigation events and initializes auth if needed.
 * EvaluateAuthAsync then does one of two things. It either redirects (login, lockscreen or a
 * forced password change) and keeps the layout not ready, or it loads permissions and companies
 * once and marks the layout ready. Auth changes, and navigations to a page the session may not
 * see, re-run that evaluation on the renderer's dispatcher. Dispose removes the four handlers
 * added in init.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Services;

namespace Syrilix.ERP.Desk.Components.Layout;

/// <summary>
/// Layout principal: barra con el usuario y la empresa activa, menú de navegación, panel de ayuda contextual.
/// Sin sesión envía a /login; con la sesión bloqueada, a /lockscreen; con cambio de contraseña pendiente, a /change-password.
/// </summary>
public partial class MainLayout : LayoutComponentBase, IDisposable
{
    [Inject]
    private IAuthStateService AuthState { get; set; } = null!;

    [Inject]
    private IAuthService AuthService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    [Inject]
    private ICompanyService CompanyService { get; set; } = null!;

    [Inject]
    private CompanyContextState CompanyContext { get; set; } = null!;

    [Inject]
    private HelpStateService HelpState { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    private bool _drawerOpen = true;
    private bool _isDarkMode;
    private bool _ready;
    /// <summary>
    /// Makes permissions and companies load once per valid session; cleared on any redirect so that
    /// they reload after the next login.
    /// </summary>
    private bool _permissionsLoaded;

    private readonly MudTheme _theme = new()
    {
        PaletteLight = new PaletteLight
        {
            Primary = "#00838F",
            Secondary = "#26C6DA",
            AppbarBackground = "#00838F",
        },
        PaletteDark = new PaletteDark
        {
            Primary = "#00BCD4",
            Secondary = "#26C6DA",
            Background = "#121212",
            Surface = "#1E1E1E",
        }
    };

    /// <summary>
    /// Falls back from full name to user name to an empty string when there is no user.
    /// </summary>
    private string UserName => AuthState.CurrentUser?.FullName ?? AuthState.CurrentUser?.UserName ?? string.Empty;

    protected override async Task OnInitializedAsync()
    {
        // Subscribed before the awaits below, so a user change raised during initialization still
        // reaches HandleAuthChanged.
        AuthState.OnUserChanged += HandleAuthChanged;
        CompanyContext.OnChange += HandleStateChanged;
        HelpState.OnChange += HandleStateChanged;
        NavigationManager.LocationChanged += HandleLocationChanged;

        if (!AuthState.IsAuthenticated)
        {
            await AuthState.InitializeAsync();
        }

        await EvaluateAuthAsync();
    }

    /// <summary>Redirige según el estado de la sesión; con una sesión válida carga permisos y empresas.</summary>
    private async Task EvaluateAuthAsync()
    {
        var target = RedirectTarget();
        if (target is not null)
        {
            // Hides the content and clears the loaded flag, so a later valid session loads
            // permissions again.
            _ready = false;
            _permissionsLoaded = false;
            // Skips navigation when already on the target, so the target page does not redirect to
            // itself.
            if (!IsCurrentPath(target.TrimStart('/')))
            {
                NavigationManager.NavigateTo(target);
            }
            return;
        }

        if (!_permissionsLoaded)
        {
            _permissionsLoaded = true;
            await PermissionService.LoadPermissionsAsync();
            // Company context is initialized only if something else has not already loaded it.
            if (!CompanyContext.IsLoaded)
            {
                await CompanyContext.InitializeAsync(CompanyService);
            }
        }

        _ready = true;
    }

    /// <summary>
    /// The order sets priority: no session beats lock, and lock beats a pending password change;
    /// null means the user may stay.
    /// </summary>
    private string? RedirectTarget()
    {
        if (!AuthState.IsAuthenticated)
        {
            return "/login";
        }

        if (AuthState.IsLocked)
        {
            return "/lockscreen";
        }

        // No redirect while already on change-password, so that page renders under this layout
        // with permissions loaded.
        if (AuthState.CurrentUser?.PasswordChangeRequired == true && !IsCurrentPath("change-password"))
        {
            return "/change-password";
        }

        return null;
    }

    private bool IsCurrentPath(string path)
    {
        // Compares the base-relative path without query, fragment or outer slashes and ignores
        // case: "Change-Password?x=1" matches "change-password".
        var relative = NavigationManager.ToBaseRelativePath(NavigationManager.Uri).Split('?', '#')[0].Trim('/');
        return string.Equals(relative, path, StringComparison.OrdinalIgnoreCase);
    }

    private void HandleAuthChanged()
    {
        // Events may arrive outside the renderer's context, so re-evaluating and rendering go
        // through InvokeAsync.
        InvokeAsync(async () =>
        {
            await EvaluateAuthAsync();
            StateHasChanged();
        });
    }

    private void HandleLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Re-evaluates only when the new location is not allowed and is not already the redirect
        // target.
        if (RedirectTarget() is { } target && !IsCurrentPath(target.TrimStart('/')))
        {
            HandleAuthChanged();
        }
    }

    private void HandleStateChanged() => InvokeAsync(StateHasChanged);

    private void ToggleDrawer() => _drawerOpen = !_drawerOpen;

    private void ToggleDarkMode() => _isDarkMode = !_isDarkMode;

    private void OnHelpOpenChanged(bool open)
    {
        if (!open)
        {
            HelpState.CloseHelp();
        }
    }

    private void OnCompanyChanged(Guid? companyId) => CompanyContext.SetSelectedCompany(companyId);

    /// <summary>
    /// A null id means the consolidated view; an id missing from the list falls back to the
    /// selected company's name.
    /// </summary>
    private string CompanyName(Guid? companyId) => companyId is null
        ? "Todas las Empresas (Consolidado)"
        : CompanyContext.AvailableCompanies.FirstOrDefault(c => c.CompanyId == companyId)?.Name ?? CompanyContext.SelectedCompanyName;

    private async Task LockAsync()
    {
        // Marks the session locked before navigating, so RedirectTarget also points to the
        // lockscreen.
        await AuthState.SetLockedAsync(true);
        NavigationManager.NavigateTo("/lockscreen");
    }

    private async Task LogoutAsync()
    {
        await AuthService.LogoutAsync();
        NavigationManager.NavigateTo("/login");
    }

    /// <summary>
    /// Removes the same four handlers added in init, so the injected services stop holding a
    /// reference to this layout.
    /// </summary>
    public void Dispose()
    {
        AuthState.OnUserChanged -= HandleAuthChanged;
        CompanyContext.OnChange -= HandleStateChanged;
        HelpState.OnChange -= HandleStateChanged;
        NavigationManager.LocationChanged -= HandleLocationChanged;
    }
}
