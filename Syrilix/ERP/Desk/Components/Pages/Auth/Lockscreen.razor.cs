/*
 * Lock screen at /lockscreen, drawn with an empty layout and its own dark theme, where a signed-in
 * user re-enters their password. The Enter key, the button and the form submit all lead to
 * HandleUnlock, which asks the auth service to unlock. Success clears the lock flag and goes home.
 * A failure judged to be an expired or revoked session clears the user and goes to /login, and any
 * other failure stays on the page with an error. The page listens to the auth state's user-changed
 * event from initialization until Dispose, and goes to /login if the user stops being
 * authenticated.
 */
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Authorization.UI;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Auth;

[Layout(typeof(Syrilix.ERP.Desk.Components.Layout.EmptyLayout))]
[Route("/lockscreen")]
public class Lockscreen : ComponentBase, IDisposable
{
    /// <summary>
    /// The same markup is used twice: as the shell's Icon and as the password field's adornment
    /// icon.
    /// </summary>
    private const string LockIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z\"/>";

    [Inject]
    private IAuthStateService AuthStateService { get; set; } = null!;
    [Inject]
    private IAuthService AuthService { get; set; } = null!;
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    [Inject]
    private IHttpClientFactory HttpClientFactory { get; set; } = null!;
    [Inject]
    private ILicenseValidationService LicenseService { get; set; } = null!;
    
    /// <summary>
    /// FullName and Email use the null-forgiving operator, so with no current user they pass null
    /// to the user card.
    /// </summary>
    private string FullName => AuthStateService.CurrentUser?.FullName!;
    private string Email => AuthStateService.CurrentUser?.Email!;
    /// <summary>
    /// Evaluated on every render, and each evaluation creates the AdminApiClient client only to
    /// read its base address.
    /// </summary>
    private string? AvatarUrl => AuthStateService.CurrentUser is null ? null : GetAvatarPreviewUrl(AuthStateService.CurrentUser.AvatarUrl!);
    private string _password = string.Empty;
    /// <summary>
    /// Set while an unlock call is in flight. It blocks re-entry, disables the button and switches
    /// the button to its spinner content.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// _isValid and _errors are two-way bound to the MudForm through its Changed callbacks.
    /// </summary>
    private bool _isValid;
    private string[] _errors = Array.Empty<string>();
    /// <summary>
    /// Filled by the reference capture after the first render. While it is null, HandleUnlock skips
    /// form validation.
    /// </summary>
    private MudForm? _form = null!;
    /// <summary>
    /// _passwordInputType and _passwordVisibility are kept in step only by
    /// TogglePasswordVisibility.
    /// </summary>
    private InputType _passwordInputType = InputType.Password;
    private bool _passwordVisibility;

    /// <summary>
    /// Only PaletteDark is set, which is enough because the theme provider gets IsDarkMode true.
    /// </summary>
    private readonly MudTheme _darkTheme = new()
    {
        PaletteDark = new PaletteDark
        {
            Primary = "#00BCD4",
            Secondary = "#26C6DA",
            Background = "#121212",
            Surface = "#1E1E1E",
            TextPrimary = "rgba(255,255,255, 0.90)",
            TextSecondary = "rgba(255,255,255, 0.60)",
            LinesDefault = "rgba(255,255,255, 0.12)",
        }
    };

    /// <summary>
    /// The early return means the event is subscribed only for authenticated users. Dispose still
    /// unsubscribes, and removing a handler that was never added does nothing.
    /// </summary>
    protected override void OnInitialized()
    {
        if (!AuthStateService.IsAuthenticated)
        {
            NavigationManager.NavigateTo("/login", replace: false, forceLoad: false);
            return;
        }

        AuthStateService.OnUserChanged += HandleUserChanged;
    }

    private void HandleUserChanged()
    {
        // InvokeAsync runs the navigation and re-render on the component's dispatcher, whichever
        // thread raises the event.
        InvokeAsync(() =>
        {
            if (!AuthStateService.IsAuthenticated)
            {
                NavigationManager.NavigateTo("/login", replace: false, forceLoad: false);
            }
            else
            {
                StateHasChanged();
            }
        });
    }

    private void TogglePasswordVisibility()
    {
        if (_passwordVisibility)
        {
            _passwordVisibility = false;
            _passwordInputType = InputType.Password;
        }
        else
        {
            _passwordVisibility = true;
            _passwordInputType = InputType.Text;
        }
    }

    private async Task OnKeyDown(KeyboardEventArgs e)
    {
        // Both Key and Code are checked, so a match on either one triggers an unlock.
        if (e.Key == "Enter" || e.Code == "Enter")
        {
            if (!_isLoading)
            {
                await HandleUnlock();
            }
        }
    }

    private async Task HandleUnlock()
    {
        // Checked here as well, because the button, the form submit and the key handler all call
        // this method.
        if (_isLoading)
        {
            return;
        }

        // The field's Required setting makes an empty password fail validation, which stops here
        // before any call is made.
        if (_form is not null)
        {
            await _form.ValidateAsync();
            if (!_form.IsValid) return;
        }

        // Also stops a whitespace-only password, including when there is no form reference yet.
        if (string.IsNullOrWhiteSpace(_password))
        {
            return;
        }

        // The page re-renders before the await, so the spinner and disabled button appear while
        // the request runs.
        _isLoading = true;
        StateHasChanged();

        try
        {
            var response = await AuthService.UnlockAsync(_password, default);
            
            // Both Status and Data must be true. A successful call that returns Data false is
            // handled as a failure.
            if (response.Status && response.Data)
            {
                // The password is cleared and the lock flag reset before navigating away.
                _password = string.Empty;
                await AuthStateService.SetLockedAsync(false);
                Snackbar.Add(Err.Ui.SessionUnlocked, Severity.Success);
                NavigationManager.NavigateTo("/", replace: false, forceLoad: false);
            }
            else
            {
                var errorMsg = response.Error?.ErrorMessage ?? response.Message;
                // Expired or revoked sessions get a warning, the stored user is cleared and the
                // page goes to /login. Other failures show an error and let the user retry.
                if (IsSessionExpiredOrRevokedFailure(response, errorMsg))
                {
                    Snackbar.Add(
                        !string.IsNullOrWhiteSpace(errorMsg)
                            ? errorMsg
                            : "Tu sesión expiró. Por favor, iniciá sesión nuevamente.",
                        Severity.Warning);
                    await AuthStateService.ClearUserAsync();
                    NavigationManager.NavigateTo("/login", replace: false, forceLoad: false);
                }
                else
                {
                    Snackbar.Add(
                        !string.IsNullOrWhiteSpace(errorMsg) ? errorMsg : "Contraseña incorrecta.",
                        Severity.Error);
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception from the call or the state updates becomes an error snackbar, with
            // ex.Message passed as the third argument.
            Snackbar.Add(Err.Ui.UnlockError, Severity.Error, ex.Message);
        }
        finally
        {
            // Runs on every path, including after navigation, so the button never stays disabled.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The order of checks matters. LOCKED_OUT is tested first and returns false, so a lockout
    /// stays on this page as an ordinary error. Next comes a list of error codes, then a search for
    /// fixed Spanish phrases in the message. Examples: ErrorCode "forbidden" matches
    /// case-insensitively and gives true; "401" must match exactly; a null code with a message
    /// containing "Sesión expirada" also gives true.
    /// </summary>
    private static bool IsSessionExpiredOrRevokedFailure(ServiceResponse<bool> response, string? errorMsg)
    {
        if (string.Equals(response.ErrorCode, "LOCKED_OUT", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (string.Equals(response.ErrorCode, Err.Auth.RefreshTokenRequired.Code, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(response.ErrorCode, "401", StringComparison.Ordinal) ||
            string.Equals(response.ErrorCode, "FORBIDDEN", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(response.ErrorCode, Err.Auth.HardwareInactive.Code, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(response.ErrorCode, Err.Auth.HardwareNotAuthorized.Code, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        // With no matching code and an empty message, the failure counts as a plain wrong-password
        // style error.
        if (string.IsNullOrWhiteSpace(errorMsg))
        {
            return false;
        }

        return errorMsg.Contains("Sesión inválida", StringComparison.OrdinalIgnoreCase) ||
               errorMsg.Contains("Sesión expirada", StringComparison.OrdinalIgnoreCase) ||
               errorMsg.Contains("Sesión revocada", StringComparison.OrdinalIgnoreCase) ||
               errorMsg.Contains("revocada o cerrada", StringComparison.OrdinalIgnoreCase) ||
               errorMsg.Contains("token de refresco", StringComparison.OrdinalIgnoreCase) ||
               errorMsg.Contains("inactivo o no encontrado", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Backs the "other user" link. The stored user is cleared before going to /login.
    /// </summary>
    private async Task LogoutAndRedirect()
    {
        await AuthStateService.ClearUserAsync();
        NavigationManager.NavigateTo("/login", replace: false, forceLoad: false);
    }

    /// <summary>
    /// Builds the preview URL from the named client's base address and the current user's tenant
    /// id.
    /// </summary>
    private string GetAvatarPreviewUrl(string avatarUrl)
    {
        var baseAddress = HttpClientFactory.CreateClient("AdminApiClient").BaseAddress;
        return AdminMediaUrlHelper.ResolvePreviewUrl(avatarUrl, baseAddress, AuthStateService.CurrentUser?.TenantId);
    }

    public void Dispose()
    {
        AuthStateService.OnUserChanged -= HandleUserChanged;
    }

    /// <summary>
    /// The theme provider and the shell are siblings. The shell's body is supplied by
    /// BuildShellContent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", _darkTheme);
        builder.AddComponentParameter(2, "IsDarkMode", true);
        builder.CloseComponent();

        builder.OpenComponent<AuthShell>(3);
        builder.AddComponentParameter(4, "Icon", LockIcon);
        builder.AddComponentParameter(5, "AppName", "ERP DESK");
        builder.AddComponentParameter(6, "Subtitle", "Pantalla Bloqueada");
        builder.AddComponentParameter(7, "Caption", "Ingresa tu contraseña para reanudar la sesión");
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildShellContent);
        builder.CloseComponent();
    }

    private void BuildShellContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AuthUserCard>(0);
        builder.AddComponentParameter(1, "FullName", FullName);
        builder.AddComponentParameter(2, "Email", Email);
        builder.AddComponentParameter(3, "AvatarUrl", AvatarUrl);
        builder.CloseComponent();

        builder.OpenComponent<MudForm>(4);
        // HandleUnlock is handed to the form as an "onsubmit" parameter, alongside the button and
        // Enter key paths.
        builder.AddComponentParameter(5, "onsubmit", EventCallback.Factory.Create<EventArgs>(this, HandleUnlock));
        builder.AddComponentParameter(6, "IsValid", _isValid);
        builder.AddComponentParameter(7, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => { _isValid = value; }));
        builder.AddComponentParameter(8, "Errors", _errors);
        builder.AddComponentParameter(9, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => { _errors = value; }));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildFormContent);
        // This is the only place _form is assigned, and it happens after the form renders.
        builder.AddComponentReferenceCapture(11, value => { _form = (MudForm)value; });
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Immediate makes ValueChanged fire as the user types, so _password is already current
        // when OnKeyDown handles Enter.
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "AutoFocus", true);
        builder.AddComponentParameter(2, "Label", "Contraseña");
        builder.AddComponentParameter(3, "Variant", Variant.Outlined);
        builder.AddComponentParameter(4, "InputType", _passwordInputType);
        builder.AddComponentParameter(5, "Adornment", Adornment.Start);
        builder.AddComponentParameter(6, "AdornmentIcon", LockIcon);
        builder.AddComponentParameter(7, "Required", true);
        builder.AddComponentParameter(8, "RequiredError", Msg.Get(Err.Validation.PasswordRequired));
        builder.AddComponentParameter(9, "Class", "mb-6 auth-input");
        builder.AddComponentParameter(10, "AdornmentAriaLabel", "Mostrar Contraseña");
        // Clicking the adornment switches the field between masked and plain text.
        builder.AddComponentParameter(11, "OnAdornmentClick", EventCallback.Factory.Create<MouseEventArgs>(this, TogglePasswordVisibility));
        builder.AddComponentParameter(12, "Immediate", true);
        builder.AddComponentParameter(13, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.AddComponentParameter(14, "Margin", Margin.Dense);
        builder.AddComponentParameter(15, "Value", _password);
        builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { _password = value; }));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(17);
        builder.AddComponentParameter(18, "Variant", Variant.Filled);
        builder.AddComponentParameter(19, "Color", MudBlazor.Color.Primary);
        builder.AddComponentParameter(20, "Size", MudBlazor.Size.Large);
        builder.AddComponentParameter(21, "FullWidth", true);
        builder.AddComponentParameter(22, "Class", "auth-btn mb-4");
        builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleUnlock));
        // Disabled while loading, matching the re-entry guard in HandleUnlock.
        builder.AddComponentParameter(24, "Disabled", _isLoading);
        builder.AddAttribute(25, "ChildContent", (RenderFragment)BuildButtonContent);
        builder.CloseComponent();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "text-center");
        builder.OpenComponent<MudLink>(28);
        builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, LogoutAndRedirect));
        builder.AddComponentParameter(30, "Class", "auth-link");
        builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Ingresar con otro usuario")));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildButtonContent(RenderTreeBuilder builder)
    {
        // While loading, the button shows a small spinner with "Verificando..."; otherwise it
        // shows "DESBLOQUEAR".
        if (_isLoading)
        {
            builder.OpenComponent<MudProgressCircular>(0);
            builder.AddComponentParameter(1, "Class", "ms-n1");
            builder.AddComponentParameter(2, "Size", MudBlazor.Size.Small);
            builder.AddComponentParameter(3, "Indeterminate", true);
            builder.AddComponentParameter(4, "Color", MudBlazor.Color.Surface);
            builder.CloseComponent();

            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, "Class", "ms-3");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Verificando...")));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudText>(8);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, "DESBLOQUEAR")));
            builder.CloseComponent();
        }
    }
}
