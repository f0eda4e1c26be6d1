/*
 * Drives a four-step sign-in screen: credentials, a two-factor code, a request for a recovery code
 * by email, and a password reset with that code. _step selects the texts, the visible form and
 * what Enter submits. GoTo switches steps and clears per-step input. Every server action runs
 * through RunAsync, which toggles the busy flag, clears messages and turns exceptions into an
 * error text. A successful login or two-factor check navigates away in CompleteLogin.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.License;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;

namespace Syrilix.ERP.Desk.Components.Pages.Auth;

/// <summary>
/// Inicio de sesión: usuario y contraseña, verificación en dos pasos, y recuperación de la contraseña por código.
/// </summary>
public partial class Login : ComponentBase
{
    /// <summary>
    /// Credentials is the starting step and the one the reset flow returns to.
    /// </summary>
    private enum LoginStep { Credentials, TwoFactor, Forgot, Reset }

    [Inject]
    private IAuthService AuthService { get; set; } = null!;

    [Inject]
    private IAuthStateService AuthStateService { get; set; } = null!;

    [Inject]
    private ILicenseValidationService LicenseService { get; set; } = null!;

    [Inject]
    private IClientTenantProvider TenantProvider { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    private LoginStep _step = LoginStep.Credentials;
    private string _userName = string.Empty;
    private string _password = string.Empty;
    private string _code = string.Empty;
    private string _email = string.Empty;
    private string _newPassword = string.Empty;
    private bool _showPassword;
    private bool _isLoading;
    private string? _error;
    private string? _info;
    /// <summary>
    /// Set by LoginAsync when the server asks for a second factor, and read by
    /// VerifyTwoFactorAsync.
    /// </summary>
    private Guid _twoFactorUserId;
    private string? _twoFactorChallenge;
    /// <summary>
    /// Fetched on the first login attempt and reused for later attempts and for the two-factor
    /// check.
    /// </summary>
    private string? _hardwareId;

    /// <summary>
    /// Only the dark palette is overridden here.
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

    private string Subtitle => _step switch
    {
        LoginStep.TwoFactor => "Verificación en dos pasos",
        LoginStep.Forgot => "Recuperar contraseña",
        LoginStep.Reset => "Restablecer contraseña",
        _ => "Iniciar sesión"
    };

    /// <summary>
    /// The Reset caption shows _email, which ForgotPasswordAsync has already trimmed.
    /// </summary>
    private string Caption => _step switch
    {
        LoginStep.TwoFactor => "Ingresá el código de 6 dígitos de tu aplicación de autenticación",
        LoginStep.Forgot => "Te enviaremos un código a tu correo para restablecer la contraseña",
        LoginStep.Reset => $"Ingresá el código enviado a {_email} y tu nueva contraseña",
        _ => "Ingresá tus credenciales para continuar"
    };

    protected override void OnInitialized()
    {
        // An authenticated session that is not locked skips the login screen. A locked session
        // stays here so the user can sign in again.
        if (AuthStateService.IsAuthenticated && !AuthStateService.IsLocked)
        {
            NavigationManager.NavigateTo("/");
        }
    }

    private void GoTo(LoginStep step)
    {
        _step = step;
        _error = null;
        // _info survives a move back to Credentials, so the reset-success notice set after this
        // call can still show.
        if (step != LoginStep.Credentials)
        {
            _info = null;
        }
        // Clearing these keeps a two-factor code from being reused as a reset code, and the other
        // way round.
        _code = string.Empty;
        _newPassword = string.Empty;
    }

    private async Task OnEnterAsync(KeyboardEventArgs e)
    {
        // Either field may report Enter, depending on the key event source, so both are checked.
        if (e.Key != "Enter" && e.Code != "Enter")
        {
            return;
        }

        switch (_step)
        {
            case LoginStep.Credentials: await LoginAsync(); break;
            case LoginStep.TwoFactor: await VerifyTwoFactorAsync(); break;
            case LoginStep.Forgot: await ForgotPasswordAsync(); break;
            case LoginStep.Reset: await ResetPasswordAsync(); break;
        }
    }

    private async Task LoginAsync()
    {
        // The busy flag set by RunAsync blocks a second submission while one is in flight.
        if (_isLoading)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(_userName) || string.IsNullOrWhiteSpace(_password))
        {
            _error = "Ingresá el usuario y la contraseña.";
            return;
        }

        await RunAsync(async () =>
        {
            // ??= calls the license service only while no id has been cached.
            _hardwareId ??= await LicenseService.GetHardwareIdAsync();
            var response = await AuthService.LoginAsync(new LoginRequest
            {
                UserName = _userName.Trim(),
                Password = _password,
                HardwareId = _hardwareId
            });

            if (!response.Status || response.Data is null)
            {
                _error = ErrorOf(response, "Usuario o contraseña incorrectos.");
                return;
            }

            if (response.Data.RequiresTwoFactor)
            {
                _twoFactorUserId = response.Data.UserId;
                _twoFactorChallenge = response.Data.TwoFactorChallengeToken;
                // The password is dropped as soon as it is no longer needed. The second step
                // authenticates with the challenge token.
                _password = string.Empty;
                GoTo(LoginStep.TwoFactor);
                return;
            }

            CompleteLogin(response.Data);
        });
    }

    private async Task VerifyTwoFactorAsync()
    {
        // Unlike the other steps, a blank code or a missing challenge returns silently without an
        // error text.
        if (_isLoading || string.IsNullOrWhiteSpace(_code) || string.IsNullOrEmpty(_twoFactorChallenge))
        {
            return;
        }

        await RunAsync(async () =>
        {
            var response = await AuthService.VerifyTwoFactorAsync(_twoFactorUserId, _twoFactorChallenge, _code.Trim(), _hardwareId);
            if (!response.Status || response.Data is null)
            {
                _error = ErrorOf(response, "El código de verificación no es válido.");
                return;
            }

            CompleteLogin(response.Data);
        });
    }

    private async Task ForgotPasswordAsync()
    {
        if (_isLoading)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(_email))
        {
            _error = "Ingresá tu correo electrónico.";
            return;
        }

        await RunAsync(async () =>
        {
            // The tenant is sent as null when none is set, as TenantIdOrNull shows.
            var response = await AuthService.ForgotPasswordAsync(_email.Trim(), null, TenantIdOrNull(), "Code", "ERP");
            if (!response.Status)
            {
                _error = ErrorOf(response, "No se pudo enviar el código de recuperación.");
                return;
            }

            _email = _email.Trim();
            // GoTo clears _info for every step except Credentials, so the message has to be set
            // after it.
            GoTo(LoginStep.Reset);
            _info = response.Message ?? "Si la cuenta existe, se envió un código a tu correo.";
        });
    }

    private async Task ResetPasswordAsync()
    {
        if (_isLoading)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(_code) || string.IsNullOrWhiteSpace(_newPassword))
        {
            _error = "Ingresá el código recibido y la nueva contraseña.";
            return;
        }

        await RunAsync(async () =>
        {
            var response = await AuthService.ResetPasswordAsync(_email, _code.Trim(), _newPassword, TenantIdOrNull());
            if (!response.Status)
            {
                _error = ErrorOf(response, "No se pudo restablecer la contraseña.");
                return;
            }

            // Prefills the username with the recovery email before returning to the credentials
            // step.
            _userName = _email;
            _password = string.Empty;
            GoTo(LoginStep.Credentials);
            _info = "La contraseña fue restablecida. Ingresá con tu nueva contraseña.";
        });
    }

    private void CompleteLogin(LoginResponse user)
    {
        _password = string.Empty;
        // The server's PasswordChangeRequired flag routes the user to the change-password page
        // instead of the home page.
        NavigationManager.NavigateTo(user.PasswordChangeRequired ? "/change-password" : "/");
    }

    /// <summary>
    /// Clears _error and _info before the action so only messages from this attempt remain. The
    /// finally block resets _isLoading even when the action throws.
    /// </summary>
    private async Task RunAsync(Func<Task> action)
    {
        _isLoading = true;
        _error = null;
        _info = null;
        try
        {
            await action();
        }
        catch (Exception ex)
        {
            _error = $"No se pudo conectar con el servidor: {ex.Message}";
        }
        finally
        {
            _isLoading = false;
        }
    }

    private Guid? TenantIdOrNull()
    {
        var tenantId = TenantProvider.GetTenantId();
        // Guid.Empty from the provider means no tenant, and the server receives null.
        return tenantId == Guid.Empty ? null : tenantId;
    }

    /// <summary>
    /// Picks the first non-blank text in this order: the error message, the response message, then
    /// the fallback.
    /// </summary>
    private static string ErrorOf<T>(ServiceResponse<T> response, string fallback) =>
        !string.IsNullOrWhiteSpace(response.Error?.ErrorMessage) ? response.Error.ErrorMessage
        : !string.IsNullOrWhiteSpace(response.Message) ? response.Message
        : fallback;
}
