/*
 * Keeps the signed-in user, bearer token and lock flag in memory, mirrors them to secure storage
 * under fixed keys, and raises change events for listeners. InitializeAsync restores a saved
 * session at startup, asking IAuthService for a refresh when the stored JWT fails the local expiry
 * check. SetUserAsync and UpdateTokenAsync write new credentials, and ClearUserAsync wipes both
 * memory and storage. Once a session is set or restored, a timer asks IAuthService to refresh
 * every ten minutes until the session is cleared or the service disposed.
 */
using System;
using System.Text.Json;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Microsoft.Extensions.DependencyInjection;
using Syrilix.ERP.Models.Security.Authentication;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace Syrilix.ERP.Client.Services;

public class AuthStateService : IAuthStateService, IDisposable
{
    private readonly ISecureStorageService _secureStorage;
    private readonly IJSRuntime _jsRuntime;
    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// Created by StartRefreshTimer and set back to null by ClearUserAsync and Dispose, so at most
    /// one refresh timer is held at a time.
    /// </summary>
    private System.Threading.Timer? _backgroundTimer;
    
    public AuthStateService(ISecureStorageService secureStorage, IJSRuntime? jsRuntime = null, IServiceProvider? serviceProvider = null)
    {
        _secureStorage = secureStorage;
        // Both optional dependencies may end up null; InitializeAsync and the timer callback check
        // for null before using them.
        _jsRuntime = jsRuntime!;
        _serviceProvider = serviceProvider!;
    }
    
    private LoginResponse? _currentUser;
    private string? _token;
    private bool _isLocked;
    
    /// <summary>
    /// The private setter raises OnUserChanged, but InitializeAsync and SetUserAsync write the
    /// backing field directly and raise the events once, after all fields are set.
    /// </summary>
    public LoginResponse? CurrentUser 
    { 
        get => _currentUser;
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
    
    /// <summary>
    /// Lock changes are reported through OnUserChanged; there is no separate lock event.
    /// </summary>
    public bool IsLocked
    {
        get => _isLocked;
        private set
        {
            _isLocked = value;
            OnUserChanged?.Invoke();
        }
    }
    
    /// <summary>
    /// Both parts are needed: a user object without a token, or a token without a user, counts as
    /// signed out.
    /// </summary>
    public bool IsAuthenticated => CurrentUser is not null && !string.IsNullOrEmpty(Token);
    
    public event Action? OnUserChanged;
    public event Action? OnTokenChanged;
    
    public async Task InitializeAsync()
    {
        // Verificar si JSRuntime está disponible (puede no estar en desarrollo/ejecución local)
        if (_jsRuntime is not null)
        {
            try
            {
                // Probe call: if JS interop throws here, initialization returns with no state
                // loaded and storage left untouched.
                await _jsRuntime.InvokeVoidAsync("console.log", "[AuthStateService] Checking JS availability...");
            }
            catch (Exception)
            {
                return; // Salir silenciosamente si JSRuntime no está disponible
            }
        }
        
        try
        {
            var token = await _secureStorage.GetAsync("authToken");
            var userJson = await _secureStorage.GetAsync("currentUser");
            var isLockedStored = await _secureStorage.GetAsync("isLocked");
            
            // Both the token and the user JSON must be present; if either is missing nothing is
            // loaded and nothing is cleared.
            if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(userJson))
            {
                // Fails for unreadable tokens and for tokens within 60 seconds of expiry.
                if (!IsTokenLocallyValid(token))
                {
                    // Intentar refrescar si hay refresh token guardado
                    var refreshTokenStored = await _secureStorage.GetAsync("refreshToken");
                    bool refreshed = false;
                    if (!string.IsNullOrEmpty(refreshTokenStored) && _serviceProvider is not null)
                    {
                        try
                        {
                            using var scope = _serviceProvider.CreateScope();
                            var authService = scope.ServiceProvider.GetService<IAuthService>();
                            if (authService is not null)
                            {
                                var refreshResult = await authService.RefreshTokenAsync();
                                // _token is still null on this path, so the refresh only counts if
                                // the call has put a new, locally valid token into this service
                                // during the call.
                                refreshed = refreshResult.Status && !string.IsNullOrEmpty(_token) && IsTokenLocallyValid(_token!);
                            }
                        }
                        catch { refreshed = false; }
                    }
                    if (!refreshed)
                    {
                        // A failed or impossible refresh wipes every stored key, so the next start
                        // does not retry the same stale session.
                        await ClearUserAsync();
                        return;
                    }
                    _currentUser = JsonSerializer.Deserialize<LoginResponse>(userJson);
                    if (_currentUser is not null)
                    {
                        // The stored user JSON still carries the old token, so it is overwritten
                        // with the refreshed one.
                        _currentUser.Token = _token!;
                    }
                    // Only the exact string "true" restores a locked state; any other value or a
                    // missing key means unlocked.
                    _isLocked = isLockedStored == "true";
                }
                else
                {
                    _token = token;
                    _currentUser = JsonSerializer.Deserialize<LoginResponse>(userJson);
                    _isLocked = isLockedStored == "true";
                }
                
                // Iniciar timer de refresco
                StartRefreshTimer();
                
                OnUserChanged?.Invoke();
                OnTokenChanged?.Invoke();
            }
        }
        catch (Exception)
        {
            // Any failure, including user JSON that will not deserialize, clears the whole
            // session.
            await ClearUserAsync();
        }
    }
    
    /// <summary>
    /// Does not touch the lock flag. A refresh token is only stored when the user carries one, so
    /// an older stored refresh token otherwise stays in place.
    /// </summary>
    public async Task SetUserAsync(LoginResponse user, string token)
    {
        _currentUser = user;
        _token = token;
        
        var userJson = JsonSerializer.Serialize(user);
        await _secureStorage.SetAsync("authToken", token);
        await _secureStorage.SetAsync("currentUser", userJson);
        if (!string.IsNullOrEmpty(user.RefreshToken))
        {
            await _secureStorage.SetAsync("refreshToken", user.RefreshToken);
        }
        
        // Iniciar timer de refresco automático
        StartRefreshTimer();
        
        OnUserChanged?.Invoke();
        OnTokenChanged?.Invoke();
    }
    
    /// <summary>
    /// Keeps the user object's token in step so the persisted user JSON matches authToken. An empty
    /// newRefreshToken keeps the current refresh token. The timer is not restarted and only
    /// OnTokenChanged fires.
    /// </summary>
    public async Task UpdateTokenAsync(string newToken, string? newRefreshToken)
    {
        _token = newToken;
        // Actualizar CurrentUser si existe
        if (_currentUser is not null)
        {
            _currentUser.Token = newToken;
            if (!string.IsNullOrEmpty(newRefreshToken))
            {
                _currentUser.RefreshToken = newRefreshToken;
            }
            // Guardar el usuario actualizado en SecureStorage
            var userJson = JsonSerializer.Serialize(_currentUser);
            await _secureStorage.SetAsync("currentUser", userJson);
        }
        await _secureStorage.SetAsync("authToken", newToken);
        if (!string.IsNullOrEmpty(newRefreshToken))
        {
            await _secureStorage.SetAsync("refreshToken", newRefreshToken);
        }
        OnTokenChanged?.Invoke();
    }
    
    public async Task ClearUserAsync()
    {
        // Goes through the property setters, so OnUserChanged and then OnTokenChanged both fire;
        // listeners already see IsAuthenticated as false.
        CurrentUser = null;
        Token = null;
        // Set through the field, so clearing the lock raises no event of its own.
        _isLocked = false;
        
        // Detener el timer de background refresh
        _backgroundTimer?.Dispose();
        _backgroundTimer = null;
        
        await _secureStorage.RemoveAsync("authToken");
        await _secureStorage.RemoveAsync("currentUser");
        await _secureStorage.RemoveAsync("isLocked");
        await _secureStorage.RemoveAsync("refreshToken");
    }
    
    public async Task SetLockedAsync(bool locked)
    {
        IsLocked = locked;
        if (locked)
        {
            await _secureStorage.SetAsync("isLocked", "true");
        }
        else
        {
            // Unlocking deletes the key rather than writing "false"; on restore both read as
            // unlocked.
            await _secureStorage.RemoveAsync("isLocked");
        }
    }
    
    /// <summary>
    /// Inicia un timer de background que refresca el token periódicamente
    /// </summary>
    private void StartRefreshTimer()
    {
        // Drops any earlier timer so repeated sign-ins or restores leave a single timer running.
        _backgroundTimer?.Dispose();
        
        // Timer que refresca el token cada 10 minutos
        _backgroundTimer = new System.Threading.Timer(async _ =>
        {
            // The callback is an async lambda run on a timer thread; it re-checks the session
            // because it may fire after sign-out, and the catch keeps exceptions from escaping the
            // fire-and-forget call.
            if (IsAuthenticated && _serviceProvider is not null)
            {
                try
                {
                    // Usar un scope para obtener IAuthService ya configurado
                    using var scope = _serviceProvider.CreateScope();
                    var authService = scope.ServiceProvider.GetService<IAuthService>();
                    if (authService is not null)
                    {
                        // The refresh result is ignored; a failed refresh leaves the current
                        // session as it is.
                        await authService.RefreshTokenAsync();
                    }
                }
                catch (Exception)
                {
                    // Ignorar errores en background refresh
                }
            }
        }, null, TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(10));
    }
    
    /// <summary>
    /// Dispose del timer
    /// </summary>
    public void Dispose()
    {
        _backgroundTimer?.Dispose();
        _backgroundTimer = null;
    }

    // Check if JWT is valid; technically does not verify signature but informs on clock skew and expiration
    private static bool IsTokenLocallyValid(string? token)
    {
        // Local check only: a token expiring in 30 seconds has ValidTo = now + 30 s, which is not
        // later than now + 60 s, so it is treated as expired.
        try
        {
            var handler = new JwtSecurityTokenHandler();
            // Rejects strings that are not in JWT compact form before parsing.
            if (!handler.CanReadToken(token)) return false;
            var jwt = handler.ReadJwtToken(token);
            var now = DateTime.UtcNow;
            // Consider valid if not expired (60s skew)
            return jwt.ValidTo > now.AddSeconds(60);
        }
        catch
        {
            return false;
        }
    }
}
