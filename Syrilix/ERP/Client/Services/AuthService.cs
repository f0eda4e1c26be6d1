/*
 * Client-side authentication over HTTP. It covers login with an optional second factor, logout,
 * local and server token checks, refresh-token rotation, screen unlock, password change and reset,
 * and session listing and revocation. A completed login or two-factor check stores the refresh
 * token and hardware id in secure storage, passes the user and access token to the auth state
 * service, sets the bearer header on the injected HttpClient, and then loads permissions.
 * RefreshTokenAsync rotates the refresh token under a static lock, with a short static cache so
 * concurrent callers reuse a single rotation; UnlockAsync calls it before and after a 401. Server
 * calls other than LogoutAsync and ValidateTokenAsync return ServiceResponse wrappers, turning
 * exceptions and error statuses into errors instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using System.IdentityModel.Tokens.Jwt;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.Security.Authentication;
using Syrilix.Shared;
using Messages = Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Logging;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Instance state is the injected services plus the logout flag; the refresh lock and the
    /// coalescing cache are static, so every instance shares them.
    /// </summary>
    public class AuthService : IAuthService
    {
        /// <summary>
        /// Serializes access to <see cref="RefreshTokenAsync"/>
        /// so concurrent 401 responses don't all call the refresh endpoint independently
        /// and trigger reuse detection on each other.
        /// </summary>
        private static readonly SemaphoreSlim _refreshLock = new(1, 1);
        
        // Coalescing window for refresh-in-flight losers.
        //
        // `_refreshLock` serializes refreshes but doesn't eliminate the
        // "loser-thread reads stale storage" race that triggers reuse
        // detection: a loser thread may read the predecessor source token
        // from storage even though the winner already rotated it.
        //
        // By caching the winner's just-completed source + response client-side
        // we let losers recognise their reads are stale and return the winner's
        // snapshot directly. The window is 5 s.
        private static string lastRotatedSourceRefreshToken;
        /// <summary>
        /// Read only inside the refresh lock; holds the winner's response, not just its new token,
        /// so a losing caller gets the same access token, refresh token and modules.
        /// </summary>
        private static RefreshTokenResponse lastRotatedResponse;
        /// <summary>
        /// Checked against DateTime.UtcNow with a 5 s window; stays set after logout, but the
        /// nulled response alone disables the check.
        /// </summary>
        private static DateTime lastRotatedAtUtc;
        
        private readonly HttpClient _httpClient;
        private readonly IAuthStateService _authStateService;
        private readonly IPermissionService _permissionService;
        private readonly ISecureStorageService _secureStorage;
        
        /// <summary>
        /// Per-instance re-entrancy flag for LogoutAsync; reset in its finally block whether or not
        /// the server call succeeded.
        /// </summary>
        private bool _isLoggingOut;

        /// <summary>
        /// DefaultRequestHeaders of this HttpClient are changed by login, refresh, SetToken and
        /// logout, so every request sent through this client instance carries whichever bearer
        /// token was set last.
        /// </summary>
        public AuthService(HttpClient httpClient, IAuthStateService authStateService, IPermissionService permissionService, ISecureStorageService secureStorage)
        {
            _httpClient = httpClient;
            _authStateService = authStateService;
            _permissionService = permissionService;
            _secureStorage = secureStorage;
        }

        /// <summary>
        /// When the server answers that a second factor is required, nothing is stored and no
        /// header is set; the caller must finish with VerifyTwoFactorAsync, which performs the same
        /// storage steps.
        /// </summary>
        public async Task<ServiceResponse<LoginResponse>> LoginAsync(LoginRequest request)
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/login", request);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>();

                    // A null body, Status false or missing Data skips all local state changes and
                    // returns the result as received, or a processing error when the body is null.
                    if (result?.Status == true && result.Data is not null)
                    {
                        if (!result.Data.RequiresTwoFactor)
                        {
                            if (!string.IsNullOrEmpty(request.HardwareId))
                            {
                                // ??= keeps a hardware id the server returned and only fills it in
                                // when the server left it null; the stored copy is the fallback
                                // RefreshTokenAsync reads when the current user has none.
                                result.Data.HardwareId ??= request.HardwareId;
                                await _secureStorage.SetAsync("hardwareId", request.HardwareId);
                            }
                            // An empty refresh token in the response leaves any previously stored
                            // token in place rather than overwriting it.
                            if (!string.IsNullOrEmpty(result.Data.RefreshToken))
                            {
                                await _secureStorage.SetAsync("refreshToken", result.Data.RefreshToken);
                            }
                            await _authStateService.SetUserAsync(result.Data, result.Data.Token);
                            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", result.Data.Token);
                            // Permissions are loaded last, after the auth state and the header
                            // already hold the new access token.
                            await _permissionService.LoadPermissionsAsync();
                        }
                    }
                    
                    return result ?? new ServiceResponse<LoginResponse>().AddError(Messages.Err.Net.ResponseProcessingError);
                }
                else
                {
                    // Non-success statuses are turned into an error by ReadHttpErrorResponseAsync,
                    // which keeps the server's own error body when it can be parsed.
                    return await ReadHttpErrorResponseAsync<LoginResponse>(response);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<LoginResponse>().AddError(ex);
            }
        }

        public async Task LogoutAsync()
        {
            // A second call made while a logout is in progress returns at once, before the first
            // call has cleared any state.
            if (_isLoggingOut) return;
            _isLoggingOut = true;
            
            try
            {
                try
                {
                    // Any failure of the server-side logout is swallowed so that the local cleanup
                    // in finally always runs.
                    await _httpClient.PostAsync("auth/logout", null);
                }
                catch { }
            }
            finally
            {
                // Clearing the coalescing cache keeps a refresh in a later session from being
                // answered with the previous session's response.
                lastRotatedSourceRefreshToken = null;
                lastRotatedResponse = null;
                await _authStateService.ClearUserAsync();
                await _secureStorage.RemoveAsync("refreshToken");
                _httpClient.DefaultRequestHeaders.Authorization = null;
                _isLoggingOut = false;
            }
        }

        public void Logout()
        {
            // Starts LogoutAsync without awaiting it, so the caller continues before the state,
            // storage and header have been cleared.
            _ = LogoutAsync();
        }

        public Task<string?> GetTokenAsync()
        {
            // Returns the in-memory token from the auth state service with no network call and no
            // expiry check.
            return Task.FromResult(_authStateService.Token);
        }

        public void SetToken(string token)
        {
            // Only the request header changes; the auth state service and secure storage keep
            // whatever token they held.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        public bool CheckTokenValidity()
        {
            // Returns false when there is no authenticated user or no token, without parsing
            // anything.
            if (!_authStateService.IsAuthenticated || string.IsNullOrEmpty(_authStateService.Token))
                return false;

            try
            {
                var token = _authStateService.Token;
                var handler = new JwtSecurityTokenHandler();
                
                if (handler.CanReadToken(token))
                {
                    var jwt = handler.ReadJwtToken(token);
                    // Compares the JWT expiry with the current UTC time and applies no grace
                    // window, unlike IsTokenExpiringSoon. The signature is not verified here; only
                    // the expiry is read.
                    return jwt.ValidTo > DateTime.UtcNow;
                }
                
                return false;
            }
            catch
            {
                // Any parsing exception counts as an invalid token rather than propagating.
                return false;
            }
        }

        /// <summary>
        /// Validates the token against the server and refreshes the user's active modules.
        /// Called on app startup to keep the module list up to date.
        /// Only an explicit 401 from the server returns false; any other failure,
        /// including a failed module or permission load, still returns true so the
        /// user is not bounced back to login because of a transient problem.
        /// </summary>
        public async Task<bool> ValidateTokenAsync()
        {
            try
            {
                var response = await _httpClient.GetAsync("auth/validate");
                
                // Only this status ends the session from the client's side; every other outcome
                // below returns true.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    return false;
                }
                
                if (response.IsSuccessStatusCode)
                {
                    var modulesResult = await GetActiveModulesAsync();
                    
                    // The module set is replaced only when the server returns a non-empty list and
                    // a user is loaded, so an empty list keeps the existing modules. Entries are
                    // compared case-insensitively.
                    if (modulesResult?.Status == true && modulesResult.Data?.Count > 0 && _authStateService.CurrentUser is not null)
                    {
                        _authStateService.CurrentUser.ActiveAppModules = new HashSet<string>(modulesResult.Data, StringComparer.OrdinalIgnoreCase);
                        if (!string.IsNullOrEmpty(_authStateService.Token))
                        {
                            // Re-saves the user with the unchanged token so the updated module set
                            // goes through SetUserAsync as well.
                            await _authStateService.SetUserAsync(_authStateService.CurrentUser, _authStateService.Token);
                        }
                    }
                    
                    await _permissionService.LoadPermissionsAsync();
                    return true;
                }

                // Reached for statuses such as 500 or 403; the token is treated as still usable
                // and permissions are not reloaded.
                return true;
            }
            catch
            {
                // Network failures and exceptions from the module or permission loading also
                // return true.
                return true;
            }
        }

        public async Task<ServiceResponse<System.Collections.Generic.ISet<string>>> GetActiveModulesAsync()
        {
            try
            {
                var response = await _httpClient.GetAsync("auth/active-modules");
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<System.Collections.Generic.ISet<string>>>() 
                        ?? new ServiceResponse<System.Collections.Generic.ISet<string>>().AddError(Messages.Err.Net.EmptyServerResponse);
                }
                // The status code is put into the error text; the body of a failed response is not
                // read.
                return new ServiceResponse<System.Collections.Generic.ISet<string>>().AddError($"Error al obtener módulos: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                return new ServiceResponse<System.Collections.Generic.ISet<string>>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<RefreshTokenResponse>> RefreshTokenAsync(CancellationToken ct = default)
        {
            try
            {
                // Serialize concurrent refresh attempts: several requests failing
                // at the same time must not all rotate the same source token.
                //
                // One refresh in flight at a time. Whoever wins writes the next
                // token to storage; subsequent waiters re-read storage on lock
                // entry. The coalescing check below recovers from losers that
                // read a stale value anyway per `lastRotated*` cache.
                var storedRefreshToken = await _secureStorage.GetAsync("refreshToken");
                // An empty stored token fails immediately, before waiting on the lock, so callers
                // without a session never queue behind a refresh in progress.
                if (string.IsNullOrWhiteSpace(storedRefreshToken))
                {
                    return new ServiceResponse<RefreshTokenResponse>().AddError(Messages.Err.Auth.RefreshTokenRequired);
                }

                // Cancelling ct during this wait throws before the lock is taken; the outer catch
                // turns that into an error and the inner finally, which releases the lock, is
                // never reached.
                await _refreshLock.WaitAsync(ct);
                try
                {
                    // Re-read current values INSIDE the lock — the first
                    // entrant may have persisted a rotated token.
                    var currentRefreshToken = await _secureStorage.GetAsync("refreshToken");
                    // If storage is empty now, fall back to the value read before
                    // entering the lock, which is known to be non-empty.
                    if (string.IsNullOrWhiteSpace(currentRefreshToken))
                    {
                        // Example: a concurrent logout removed the token after the first read; the
                        // request is then made with the value read before the lock.
                        currentRefreshToken = storedRefreshToken;
                    }
                    
                    // Client-side coalescing window. If a refresh just finished
                    // within the last 5 s for the same source token, short-circuit:
                    // return the winner's response snapshot. Best-effort — see
                    // comments above the static fields. Two signals indicate
                    // we're a loser thread that read a stale value:
                    //
                    //   a) Exact match: the winner's source IS our source.
                    //      Storage read above missed the winner's write window.
                    //
                    //   b) Indirect match: storage already contains the winner's
                    //      newRefreshToken (= lastRotatedResponse.RefreshToken).
                    //      Less common, but covers the alternative race shape
                    //      where storage was written between our entry read and
                    //      our locked re-read.
                    if (lastRotatedResponse is not null &&
                        DateTime.UtcNow - lastRotatedAtUtc < TimeSpan.FromSeconds(5))
                    {
                        // Trace: callers A and B both read R1 before the lock. A posts R1,
                        // receives R2, stores it and stamps source R1. B then re-reads R2, and (a)
                        // matches because its pre-lock read R1 equals the stamped source, so B
                        // returns A's response. A caller that read R2 before the lock fails both
                        // checks, because its reads are equal, and performs a new refresh of R2.
                        // After 5 s, a stale R1 would be sent to the server again.
                        if (string.Equals(lastRotatedSourceRefreshToken, storedRefreshToken, StringComparison.Ordinal) ||
                            (!string.Equals(currentRefreshToken, storedRefreshToken, StringComparison.Ordinal) &&
                             string.Equals(lastRotatedResponse.RefreshToken, currentRefreshToken, StringComparison.Ordinal)))
                        {
                            // The cached response is wrapped in a new successful ServiceResponse;
                            // storage, state and header were already updated by the winning
                            // caller.
                            return new ServiceResponse<RefreshTokenResponse>().Ok(lastRotatedResponse);
                        }
                    }
                    
                    // The hardware id from the loaded user takes precedence; the copy stored at
                    // login is used only when it is missing or blank.
                    var hardwareId = _authStateService.CurrentUser?.HardwareId;
                    if (string.IsNullOrWhiteSpace(hardwareId))
                    {
                        hardwareId = await _secureStorage.GetAsync("hardwareId");
                    }

                    var refreshTokenRequest = new RefreshTokenRequest
                    {
                        RefreshToken = currentRefreshToken,
                        HardwareId = hardwareId
                    };

                    // CancellationToken.None on the wire-level POST so an UI-initiated
                    // cancel doesn't drop us mid-flight after the server may already
                    // have rotated the source refresh token.
                    var response = await _httpClient.PostAsJsonAsync("auth/refresh-token", refreshTokenRequest, CancellationToken.None);
                    if (response.IsSuccessStatusCode)
                    {
                        var refreshResult = await response.Content.ReadFromJsonAsync<ServiceResponse<RefreshTokenResponse>>(CancellationToken.None);
                        if (refreshResult?.Status == true && refreshResult.Data is not null)
                        {
                            // Both tokens are persisted before the in-memory state is updated; the
                            // access token is also written under its own storage key here.
                            await _secureStorage.SetAsync("authToken", refreshResult.Data.AccessToken);
                            await _secureStorage.SetAsync("refreshToken", refreshResult.Data.RefreshToken);

                            // As in ValidateTokenAsync, modules are replaced only when the
                            // response carries a non-empty list.
                            if (refreshResult.Data.ActiveAppModules?.Count > 0 && _authStateService.CurrentUser is not null)
                            {
                                _authStateService.CurrentUser.ActiveAppModules = new HashSet<string>(refreshResult.Data.ActiveAppModules, StringComparer.OrdinalIgnoreCase);
                            }

                            await _authStateService.UpdateTokenAsync(refreshResult.Data.AccessToken, refreshResult.Data.RefreshToken);
                            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", refreshResult.Data.AccessToken);
                            await _permissionService.LoadPermissionsAsync();
                            
                            // Stamp the coalesce slot so concurrent losers reading
                            // pre-rotation state short-circuit instead of refreshing again.
                            lastRotatedSourceRefreshToken = currentRefreshToken;
                            lastRotatedResponse = refreshResult.Data;
                            lastRotatedAtUtc = DateTime.UtcNow;
                            
                            return refreshResult;
                        }
                        
                        // Covers a success status whose body is null, has Status false or has no
                        // Data; storage and state are left untouched.
                        return refreshResult ?? new ServiceResponse<RefreshTokenResponse>().AddError(Messages.Err.Net.ResponseProcessingError);
                    }

                    return await ReadHttpErrorResponseAsync<RefreshTokenResponse>(response);
                }
                finally
                {
                    // Released on every path after the lock was acquired, including the early
                    // coalesced return and exceptions, which the outer catch then wraps.
                    _refreshLock.Release();
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<RefreshTokenResponse>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<bool>> UnlockAsync(string password, CancellationToken ct = default)
        {
            try
            {
                // Example: a token that expires 90 s from now falls inside the 2-minute window, so
                // it is refreshed before the unlock request is sent. A missing or unreadable token
                // also counts as expiring, which forces a refresh attempt.
                if (IsTokenExpiringSoon(TimeSpan.FromMinutes(2)))
                {
                    var refreshResult = await RefreshTokenAsync(ct);
                    if (!refreshResult.Status)
                    {
                        // Attach carries the refresh failure into the bool-typed response, so the
                        // caller sees why the unlock never reached the server.
                        return new ServiceResponse<bool>().Attach(refreshResult);
                    }
                }

                var (response, statusCode) = await SendUnlockRequestAsync(password, ct);

                // Only a 401 is considered for a retry; other failure statuses and an unlock
                // rejected in a successful response are returned as they are.
                if (!response.Status && statusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    if (!IsExplicitCredentialOrLockoutFailure(response))
                    {
                        var refreshResult = await RefreshTokenAsync(ct);
                        if (!refreshResult.Status)
                        {
                            return new ServiceResponse<bool>().Attach(refreshResult);
                        }

                        // The unlock is retried once after a successful refresh; the status of the
                        // retry is ignored and its response is returned whatever it says.
                        var (retryResponse, _) = await SendUnlockRequestAsync(password, ct);
                        response = retryResponse;
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }

        /// <summary>
        /// The status code is returned alongside the body because UnlockAsync branches on it, while
        /// ServiceResponse itself carries no HTTP status.
        /// </summary>
        private async Task<(ServiceResponse<bool> Response, System.Net.HttpStatusCode StatusCode)> SendUnlockRequestAsync(string password, CancellationToken ct)
        {
            var httpResponse = await _httpClient.PostAsJsonAsync("auth/unlock", new { password }, ct);
            if (httpResponse.IsSuccessStatusCode)
            {
                return (await httpResponse.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) 
                    ?? new ServiceResponse<bool>().AddError(Messages.Err.Net.EmptyServerResponse), httpResponse.StatusCode);
            }

            // ct is passed through, so a cancelled error read ends up in UnlockAsync's catch.
            var errorResponse = await ReadHttpErrorResponseAsync<bool>(httpResponse, ct);
            return (errorResponse, httpResponse.StatusCode);
        }

        private bool IsTokenExpiringSoon(TimeSpan graceWindow)
        {
            // No session, no token, an unreadable token or any parsing exception all return true,
            // which errs toward refreshing.
            if (!_authStateService.IsAuthenticated || string.IsNullOrEmpty(_authStateService.Token))
            {
                return true;
            }

            try
            {
                var handler = new JwtSecurityTokenHandler();
                if (!handler.CanReadToken(_authStateService.Token))
                {
                    return true;
                }

                var jwt = handler.ReadJwtToken(_authStateService.Token);
                // Uses <= so that a token expiring exactly at the window's edge is also refreshed.
                return jwt.ValidTo <= DateTime.UtcNow.Add(graceWindow);
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Returning true means the 401 is a final credential or lockout answer that no refresh can
        /// change; returning false lets UnlockAsync refresh and retry.
        /// </summary>
        private static bool IsExplicitCredentialOrLockoutFailure(ServiceResponse<bool> response)
        {
            // ALWAYS allow refresh-and-retry when the server's failure message
            // indicates session/token problems. These are transient 401s that
            // the refresh token can recover from.
            var text = response.Error?.ErrorMessage ?? response.Message ?? string.Empty;
            // The message checks run before the error-code checks, so a response with code
            // UNAUTHORIZED whose text contains one of these fragments is still retried. Matching
            // ignores case.
            if (text.Contains("Sesión", StringComparison.OrdinalIgnoreCase) ||
                text.Contains("revoca", StringComparison.OrdinalIgnoreCase) ||
                text.Contains("expirad", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Any other error code, or none at all, returns false, so an unrecognised 401 also
            // gets one refresh-and-retry.
            return string.Equals(response.ErrorCode, "LOCKED_OUT", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(response.ErrorCode, "UNAUTHORIZED", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Used for non-success statuses. It returns the server's ServiceResponse when the body
        /// parses and only adds an error when that body claims success.
        /// </summary>
        private static async Task<ServiceResponse<T>> ReadHttpErrorResponseAsync<T>(HttpResponseMessage response, CancellationToken ct = default)
        {
            try
            {
                var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<T>>(ct);
                if (serviceResponse is not null)
                {
                    // A body with Status false already describes the failure and is returned
                    // unchanged.
                    if (serviceResponse.Status)
                    {
                        if (!string.IsNullOrWhiteSpace(serviceResponse.Message))
                        {
                            // Example: a 409 whose body has Status true and Message "x" gets
                            // AddError("409", "x"); without a message it gets the generic status
                            // error instead.
                            var statusCodeKey = ((int)response.StatusCode).ToString(System.Globalization.CultureInfo.InvariantCulture);
                            serviceResponse.AddError(statusCodeKey, serviceResponse.Message);
                        }
                        else
                        {
                            serviceResponse.AddError(Messages.Err.Net.SimpleStatusError, response.StatusCode);
                        }
                    }

                    return serviceResponse;
                }
            }
            catch
            {
            }

            // Reached when the body is null, is not JSON, or reading it throws; the exception
            // itself is discarded.
            return new ServiceResponse<T>().AddError(Messages.Err.Net.SimpleStatusError, response.StatusCode);
        }

        public async Task<ServiceResponse<bool>> ChangePasswordAsync(ChangePasswordRequest request, CancellationToken ct = default)
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/change-password", request, ct);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                        ?? new ServiceResponse<bool>().AddError(Messages.Err.Net.EmptyServerResponse);
                }

                // Surface the server's error message instead of swallowing it as a bare
                // "Error al cambiar la contraseña: BadRequest" string — the operator
                // needs the actual reason (e.g., current password mismatch vs policy
                // validation failure).
                var body = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
                return body ?? new ServiceResponse<bool>().AddError($"Error al cambiar la contraseña: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<List<UserSessionItem>>> GetUserSessionsAsync(Guid userId, CancellationToken ct = default)
        {
            try
            {
                // The user id goes into the URL path; the server decides which sessions are
                // listed.
                var response = await _httpClient.GetAsync($"auth/sessions/{userId}", ct);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<List<UserSessionItem>>>(ct)
                        ?? new ServiceResponse<List<UserSessionItem>>().AddError(Messages.Err.Net.EmptyServerResponse);
                }

                // Same error handling as ChangePasswordAsync: a parsed error body is returned as
                // is, and a null body becomes a message containing the status code.
                var body = await response.Content.ReadFromJsonAsync<ServiceResponse<List<UserSessionItem>>>(ct);
                return body ?? new ServiceResponse<List<UserSessionItem>>().AddError($"Error al obtener sesiones: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                return new ServiceResponse<List<UserSessionItem>>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<bool>> RevokeSessionAsync(Guid sessionId, CancellationToken ct = default)
        {
            try
            {
                var request = new RevokeSessionRequest { SessionId = sessionId };
                // The session id travels in a JSON body, whereas RevokeAllOtherSessionsAsync puts
                // the user id in the path and sends no body.
                var response = await _httpClient.PostAsJsonAsync("auth/revoke-session", request, ct);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                        ?? new ServiceResponse<bool>().AddError(Messages.Err.Net.EmptyServerResponse);
                }

                var body = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
                return body ?? new ServiceResponse<bool>().AddError($"Error al revocar sesión: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<bool>> RevokeAllOtherSessionsAsync(Guid userId, CancellationToken ct = default)
        {
            try
            {
                // A null content posts an empty body; the target is chosen entirely by the path.
                var response = await _httpClient.PostAsync($"auth/revoke-all-sessions/{userId}", null, ct);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                        ?? new ServiceResponse<bool>().AddError(Messages.Err.Net.EmptyServerResponse);
                }

                var body = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);
                return body ?? new ServiceResponse<bool>().AddError($"Error al revocar sesiones: {response.StatusCode}");
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }

        /// <summary>
        /// Finishes a login that LoginAsync stopped at RequiresTwoFactor. It performs the same
        /// hardware-id, refresh-token, state, header and permission steps, using the hardware id
        /// given here instead of the one from the login request.
        /// </summary>
        public async Task<ServiceResponse<LoginResponse>> VerifyTwoFactorAsync(Guid userId, string challengeToken, string code, string hardwareId = null, CancellationToken ct = default)
        {
            try
            {
                // An anonymous object with lower-case member names defines the JSON property names
                // sent to the server.
                var request = new
                {
                    userId = userId,
                    challengeToken = challengeToken,
                    code = code,
                    hardwareId = hardwareId
                };

                var response = await _httpClient.PostAsJsonAsync("auth/verify-2fa", request, ct);
                if (response.IsSuccessStatusCode)
                {
                    var result = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>(ct);

                    // There is no RequiresTwoFactor check on this path; any successful result with
                    // Data establishes the session.
                    if (result?.Status == true && result.Data is not null)
                    {
                        if (!string.IsNullOrEmpty(hardwareId))
                        {
                            result.Data.HardwareId ??= hardwareId;
                            await _secureStorage.SetAsync("hardwareId", hardwareId);
                        }
                        if (!string.IsNullOrEmpty(result.Data.RefreshToken))
                        {
                            await _secureStorage.SetAsync("refreshToken", result.Data.RefreshToken);
                        }

                        await _authStateService.SetUserAsync(result.Data, result.Data.Token);
                        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", result.Data.Token);
                        await _permissionService.LoadPermissionsAsync();
                    }

                    return result ?? new ServiceResponse<LoginResponse>().AddError(Messages.Err.Net.ResponseProcessingError);
                }
                else
                {
                    return await ReadHttpErrorResponseAsync<LoginResponse>(response, ct);
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<LoginResponse>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<bool>> ForgotPasswordAsync(string email, string clientUrl = null, Guid? tenantId = null, string deliveryMode = "Code", string appCode = "ERP", CancellationToken ct = default)
        {
            try
            {
                var request = new
                {
                    email,
                    clientUrl = clientUrl ?? string.Empty,
                    tenantId,
                    deliveryMode,
                    appCode
                };

                var response = await _httpClient.PostAsJsonAsync("auth/forgot-password", request, ct);
                // The body is parsed whatever the status, so a server error with a JSON body is
                // returned as that body's ServiceResponse, not as a status-code error.
                var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);

                if (serviceResponse is null)
                {
                    // A null body: surface the status code so the caller can
                    // distinguish failures instead of falling through to a generic error.
                    return new ServiceResponse<bool>().AddError($"Error al solicitar recuperación ({response.StatusCode}).");
                }

                return serviceResponse;
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }

        public async Task<ServiceResponse<bool>> ResetPasswordAsync(string email, string codeOrToken, string newPassword, Guid? tenantId = null, CancellationToken ct = default)
        {
            try
            {
                // codeOrToken is sent under the name token, so a short code and a link token use
                // the same field.
                var request = new
                {
                    email,
                    token = codeOrToken,
                    newPassword,
                    tenantId
                };

                var response = await _httpClient.PostAsJsonAsync("auth/reset-password", request, ct);
                // As in ForgotPasswordAsync, the status is not checked; a non-JSON body throws
                // into the catch below, and only a null body falls back to the status-code
                // message.
                var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct);

                if (serviceResponse is null)
                {
                    // A null body: surface the HTTP status code so the caller can
                    // tell 429 vs 500 vs 400 apart instead of guessing from a generic message.
                    return new ServiceResponse<bool>().AddError($"Error al restablecer la contraseña ({response.StatusCode}).");
                }

                return serviceResponse;
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex);
            }
        }
    }
}
