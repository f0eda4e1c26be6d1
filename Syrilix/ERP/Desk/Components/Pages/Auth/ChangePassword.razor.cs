/*
 * Hosts the shared change-password form at /change-password and sends both its success and cancel
 * events to the home page. On submit, the current and new password go to the account profile
 * service. On success the cached user's password-change-required flag is cleared and the user and
 * token are stored again, so later checks see the change.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Authorization.UI;
using Syrilix.ERP.Client.Services;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syrilix.ERP.Desk.Components.Pages.Auth;

/// <summary>
/// Password change page.
/// </summary>
[Route("/change-password")]
public class ChangePassword : ComponentBase
{
    [Inject]
    private IAccountProfileClientService AccountProfileService { get; set; } = null!;

    [Inject]
    private IAuthStateService AuthStateService { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Unauthenticated visitors are sent to /login. Nothing returns early, so the form is still
    /// built for this render.
    /// </summary>
    protected override void OnInitialized()
    {
        if (!AuthStateService.IsAuthenticated)
        {
            NavigationManager.NavigateTo("/login", replace: false, forceLoad: false);
        }
    }

    /// <summary>
    /// Passed to the form as OnSubmit. A null result means success and any string is the failure
    /// text.
    /// </summary>
    private async Task<string?> SubmitAsync(string currentPassword, string newPassword)
    {
        var request = new AccountChangePasswordRequest(
            currentPassword,
            newPassword);

        var response = await AccountProfileService.ChangePasswordAsync(request, default);
        // A null response and a Status that is false or absent are both failures. The message
        // comes from the error detail first, then the response Message, then a fixed Spanish
        // fallback.
        if (response is null || response.Status is not true)
        {
            return response?.Error?.ErrorMessage ??
                   response?.Message ??
                   "Error al cambiar la contraseña.";
        }

        var user = AuthStateService.CurrentUser;
        var token = AuthStateService.Token;
        // The flag is cleared only when both a user and a non-empty token exist, because
        // SetUserAsync needs both. Otherwise the change still reports success but local state is
        // left as it was.
        if (user is not null && !string.IsNullOrEmpty(token))
        {
            user.PasswordChangeRequired = false;
            await AuthStateService.SetUserAsync(user, token);
        }

        return null;
    }

    private void NavigateToHome()
    {
        NavigationManager.NavigateTo("/", replace: false, forceLoad: false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ChangePasswordForm>(0);
        // The parameter names must match the form component's parameters.
        builder.AddComponentParameter(1, "OnSubmit", new Func<string, string, Task<string?>>(SubmitAsync));
        builder.AddComponentParameter(2, "OnSuccess", EventCallback.Factory.Create(this, NavigateToHome));
        builder.AddComponentParameter(3, "OnCancel", EventCallback.Factory.Create(this, NavigateToHome));
        builder.CloseComponent();
    }
}
