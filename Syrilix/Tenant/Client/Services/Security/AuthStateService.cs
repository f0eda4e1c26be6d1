using Syrilix.Tenant.Models.Security.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json;
using System.Threading.Tasks;

namespace Syrilix.Tenant.Client.Services.Security;

/// <summary>
/// Manages the user's authentication state in the application
/// </summary>
public class AuthStateService : IAuthStateService
{
    #region Private Fields

    /// <summary>
    /// Storage keys used by this class are "authToken", "currentUser" and "isLocked".
    /// </summary>
    private readonly ISecureStorageService _secureStorage;
    private readonly IJSRuntime _jsRuntime;
    private readonly NavigationManager _navigationManager;
    private LoginResponse? _currentUser;
    private string? _token;
    private bool _isLocked;

    #endregion

    #region Constructor

    public AuthStateService(ISecureStorageService secureStorage, IJSRuntime jsRuntime, NavigationManager navigationManager)
    {
        _secureStorage = secureStorage;
        _jsRuntime = jsRuntime;
        _navigationManager = navigationManager;
    }

    #endregion

    #region Properties

    public LoginResponse? CurrentUser
    {
        get => _currentUser;
        // Every assignment raises OnUserChanged. Code that updates several fields at once writes
        // the backing fields and raises the events once at the end.
        private set
        {
            _currentUser = value;
            OnUserChanged?.Invoke();
        }
    }

    public string? Token
    {
        get => _token;
        private set
        {
            _token = value;
            OnTokenChanged?.Invoke();
        }
    }

    public bool IsLocked
    {
        get => _isLocked;
        // Lock changes reuse OnUserChanged; there is no separate lock event.
        private set
        {
            _isLocked = value;
            OnUserChanged?.Invoke();
        }
    }

    /// <summary>
    /// Needs both a user and a non-empty token. A stored user that deserializes to null, with a
    /// token present, still counts as signed out.
    /// </summary>
    public bool IsAuthenticated => CurrentUser != null && !string.IsNullOrEmpty(Token);

    public bool IsInitialized { get; private set; } = false;

    #endregion

    #region Events

    public event Action? OnUserChanged;
    public event Action? OnTokenChanged;

    #endregion

    #region Initialization

    public async Task InitializeAsync()
    {
        // Skips the storage reload when state is already in memory, e.g. after SetUserAsync.
        if (IsAuthenticated)
        {
            IsInitialized = true;
            return;
        }

        try
        {
            // Probe call. If JS interop throws, return without setting IsInitialized so a later
            // call can retry once interop works.
            await _jsRuntime.InvokeVoidAsync("console.log", "[AuthStateService] Checking JS availability...");
        }
        catch (Exception)
        {
            return;
        }

        try
        {
            // Load the authentication session data from secure storage
            try
            {
                var token = await _secureStorage.GetAsync("authToken");
                var userJson = await _secureStorage.GetAsync("currentUser");
                var lockedStr = await _secureStorage.GetAsync("isLocked");

                // Both keys must be present; a token without a stored user restores nothing.
                if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(userJson))
                {
                    _token = token;
                    _currentUser = JsonSerializer.Deserialize<LoginResponse>(userJson, Shared.Serialization.JsonHelper.DefaultOptions);
                    // Only the exact string "true" locks. A missing key or any other value leaves
                    // the session unlocked.
                    _isLocked = lockedStr == "true";

                    // Ensure culture cookie matches user's stored culture
                    await CheckAndSetCultureCookieAsync(_currentUser?.CultureCode);

                    // Raised here because the fields above were assigned without their setters.
                    OnUserChanged?.Invoke();
                    OnTokenChanged?.Invoke();
                }
            }
            catch (Exception ex) when (ex is TaskCanceledException || ex is OperationCanceledException || ex is JSDisconnectedException)
            {
                // If rendering is canceled or the circuit disconnects, do not clear the user.
                // This prevents login loops caused by race conditions during SSR-to-CSR transition.
            }
            catch (Exception)
            {
                // If any other error occurs (e.g. deserialization error), clear the value
                await ClearUserAsync();
            }
        }
        finally
        {
            // Runs after cancellation or a clear too, so any attempt that got past the JS probe
            // ends initialized.
            IsInitialized = true;
            OnUserChanged?.Invoke();
        }
    }

    #endregion

    #region State Management

    /// <summary>
    /// Sets the authenticated user and its token
    /// </summary>
    /// <param name="user">User information</param>
    /// <param name="token">Authentication token</param>
    public async Task SetUserAsync(LoginResponse user, string token)
    {
        // Update local state
        _currentUser = user;
        // Backing fields are set directly; the events fire once, after storage and the culture
        // cookie are updated.
        _token = token;

        // Store in secure storage
        var userJson = JsonSerializer.Serialize(user, Shared.Serialization.JsonHelper.DefaultOptions);
        await _secureStorage.SetAsync("authToken", token);
        await _secureStorage.SetAsync("currentUser", userJson);

        // Ensure culture cookie matches user's stored culture
        await CheckAndSetCultureCookieAsync(user.CultureCode);

        // Notify changes
        OnUserChanged?.Invoke();
        OnTokenChanged?.Invoke();
    }

    /// <summary>
    /// Clears the authentication state
    /// </summary>
    public async Task ClearUserAsync()
    {
        // Clear local state
        CurrentUser = null;
        // These setters raise OnUserChanged and OnTokenChanged; _isLocked is reset without an
        // extra event.
        Token = null;
        _isLocked = false;

        // Remove from secure storage
        await _secureStorage.RemoveAsync("authToken");
        await _secureStorage.RemoveAsync("currentUser");
        await _secureStorage.RemoveAsync("isLocked");
    }

    public async Task SetLockedAsync(bool locked)
    {
        IsLocked = locked;
        if (locked)
        {
            // Unlocking removes the key instead of storing "false"; InitializeAsync reads a
            // missing key as unlocked.
            await _secureStorage.SetAsync("isLocked", "true");
        }
        else
        {
            await _secureStorage.RemoveAsync("isLocked");
        }
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Checks the currently set culture code and ensures the cookie is updated if there's a mismatch.
    /// </summary>
    private async Task CheckAndSetCultureCookieAsync(string? cultureCode, bool allowForceReload = false)
    {
        // A user with no culture leaves the cookie untouched.
        if (string.IsNullOrEmpty(cultureCode))
            return;

        // Interop errors are swallowed, so a cookie problem never fails sign-in or restore.
        try
        {
            var currentCookie = await _jsRuntime.InvokeAsync<string>("uiHelpers.getCookie", ".AspNetCore.Culture");
            // Same culture for formatting and UI, e.g. "de-DE" gives "c=de-DE|u=de-DE".
            var expectedCookieValue = $"c={cultureCode}|u={cultureCode}";

            if (currentCookie != expectedCookieValue)
            {
                // Written only on mismatch, so a matching cookie causes no write and no reload.
                await _jsRuntime.InvokeVoidAsync("uiHelpers.setCookie", ".AspNetCore.Culture", expectedCookieValue, 365);

                // Only force reload if explicitly requested (e.g. user changing language in profile)
                if (allowForceReload)
                {
                    // A full reload makes the next request carry the new culture cookie.
                    _navigationManager.NavigateTo(_navigationManager.Uri, forceLoad: true);
                }
            }
        }
        catch
        {
            // Ignore errors if JS interop fails (e.g. during SSR prerendering)
        }
    }

    #endregion
}
