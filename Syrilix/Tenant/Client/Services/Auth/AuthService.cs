/*
 * Handles client-side authentication by posting login, two-factor, password and logout requests to
 * "auth/..." endpoints and unwrapping their ServiceResponse bodies. The shared state is the Bearer
 * header on the HttpClient: anonymous calls clear it first, a successful login or 2FA verification
 * sets it, and logout clears it. Once a token is obtained, the header is set, then the user and
 * token are stored in IAuthStateService, then permissions are loaded through IPermissionService.
 * Most methods turn failures into ServiceResponse errors instead of throwing, and the token checks
 * return false.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Syrilix.Authorization.Contracts;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Security.Authentication;

namespace Syrilix.Tenant.Client.Services.Auth
{
    public class AuthService : IAuthService
    {
        /// <summary>
        /// This class changes DefaultRequestHeaders on this instance, so the Authorization header
        /// it sets or clears applies to every later request sent through the same HttpClient.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly IAuthStateService _authStateService;
        private readonly IPermissionService _permissionService;

        public AuthService(
            HttpClient httpClient,
            IAuthStateService authStateService,
            IPermissionService permissionService)
        {
            _httpClient = httpClient;
            _authStateService = authStateService;
            _permissionService = permissionService;
        }

        /// <summary>
        /// On a non-success status the body is still read as a ServiceResponse so the backend's own
        /// errors reach the caller. A body that deserializes to null becomes a SimpleStatusError
        /// carrying the status code. A body that is not valid JSON throws and ends in the catch.
        /// </summary>
        public async Task<ServiceResponse<LoginResponse>> LoginAsync(LoginRequest request)
        {
            // Strip stale Bearer token before login — tenant login is anonymous
            _httpClient.DefaultRequestHeaders.Authorization = null;
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/login", request);

                if (!response.IsSuccessStatusCode)
                {
                    // Try to read the backend's structured ServiceResponse first
                    var errorResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>();

                    return errorResponse ?? new ServiceResponse<LoginResponse>()
                        .AddError(Err.Net.SimpleStatusError, response.StatusCode);
                }

                var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>();

                // Both Status == true and non-null Data are needed. A 2xx reply with Status false
                // is returned unchanged, and no token is set.
                if (serviceResponse?.Status == true && serviceResponse.Data != null)
                {
                    // The caller finishes sign-in with VerifyTwoFactorAsync, which sets the header
                    // and state.
                    if (serviceResponse.Data.RequiresTwoFactor)
                    {
                        // Don't set token or user state yet — wait for 2FA completion
                        return serviceResponse;
                    }

                    // Order is header, then stored user and token, then permissions, so the token
                    // is in place before permission loading runs.
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", serviceResponse.Data.Token);
                    await _authStateService.SetUserAsync(serviceResponse.Data, serviceResponse.Data.Token);
                    await _permissionService.LoadPermissionsAsync();
                }

                // serviceResponse is null only when the body deserializes to null, for example a
                // literal JSON null. That gives ResponseProcessingError.
                return serviceResponse ?? new ServiceResponse<LoginResponse>()
                    .AddError(Err.Net.ResponseProcessingError);
            }
            catch (Exception ex)
            {
                // Any exception, including a network failure or malformed JSON, is reduced to its
                // message only.
                return new ServiceResponse<LoginResponse>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// The logout POST is sent while the Bearer header is still set, which is why the header is
        /// cleared only in the finally block. The inner catch swallows any HTTP failure, so
        /// ClearUserAsync and header removal run whether or not the server call succeeds.
        /// </summary>
        public async Task LogoutAsync()
        {
            try
            {
                // Best-effort server-side logout
                try
                {
                    await _httpClient.PostAsync("auth/logout", null);
                }
                catch
                {
                    // Ignore server errors on logout
                }
            }
            finally
            {
                // Always clear state, even if the HTTP call fails
                await _authStateService.ClearUserAsync();
                _httpClient.DefaultRequestHeaders.Authorization = null;
            }
        }

        // Synchronous wrapper for interface compliance
        public void Logout()
        {
            // The task is discarded, so Logout returns before state is cleared, and any exception
            // thrown by ClearUserAsync goes unobserved.
            _ = LogoutAsync();
        }

        /// <summary>
        /// SetToken changes only the header; IAuthStateService and its Token are not updated.
        /// </summary>
        public void SetToken(string token)
        {
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        /// <summary>
        /// This is a local check only: it reads the JWT's expiry without verifying the signature or
        /// calling the server. It reads the token from IAuthStateService, not from the HttpClient
        /// header. An unreadable token or any parse exception gives false.
        /// </summary>
        public bool CheckTokenValidity()
        {
            if (!_authStateService.IsAuthenticated || string.IsNullOrEmpty(_authStateService.Token))
                return false;

            try
            {
                var token = _authStateService.Token;
                var handler = new JwtSecurityTokenHandler();

                if (handler.CanReadToken(token))
                {
                    // With the 60-second margin, a token expiring 30 seconds from now already
                    // counts as invalid, while one expiring in 2 minutes is valid.
                    var jsonToken = handler.ReadJwtToken(token);
                    // Token is valid if it expires more than 60 seconds from now
                    return jsonToken.ValidTo > DateTime.UtcNow.AddSeconds(60);
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The server-side counterpart to CheckTokenValidity. It sends whatever Bearer header is
        /// currently on the client, and any non-2xx status or exception gives false.
        /// </summary>
        public async Task<bool> ValidateTokenAsync()
        {
            try
            {
                var response = await _httpClient.GetAsync("auth/validate");
                return response.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The cleared header is not restored afterwards, so later calls on this client go out
        /// without a Bearer header until a login or SetToken sets one. The status code is not
        /// checked; the body is read either way.
        /// </summary>
        public async Task<ServiceResponse<bool>> ForgotPasswordAsync(ForgotPasswordRequest request, CancellationToken ct = default)
        {
            // Strip stale Bearer token — forgot password is an anonymous endpoint
            _httpClient.DefaultRequestHeaders.Authorization = null;

            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/forgot-password", request, ct);
                return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                       ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// The header is cleared exactly as in ForgotPasswordAsync. A null body gives
        /// ResponseProcessingError whatever the status code was.
        /// </summary>
        public async Task<ServiceResponse<bool>> ResetPasswordAsync(ResetPasswordRequest request, CancellationToken ct = default)
        {
            // Strip stale Bearer token — reset password is an anonymous endpoint
            _httpClient.DefaultRequestHeaders.Authorization = null;

            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/reset-password", request, ct);
                return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                       ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other password calls, this one keeps the current Bearer header and sends the
        /// request with it.
        /// </summary>
        public async Task<ServiceResponse<bool>> ChangePasswordAsync(ChangePasswordRequest request, CancellationToken ct = default)
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/change-password", request, ct);
                return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct)
                       ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// Second step after LoginAsync returns RequiresTwoFactor. Error handling matches
        /// LoginAsync. On success it always stores the token, because there is no further 2FA
        /// branch.
        /// </summary>
        public async Task<ServiceResponse<LoginResponse>> VerifyTwoFactorAsync(VerifyTwoFactorRequest request)
        {
            // Strip stale Bearer token — 2fa endpoint is anonymous
            _httpClient.DefaultRequestHeaders.Authorization = null;
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/verify-2fa", request);

                if (!response.IsSuccessStatusCode)
                {
                    var errorResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>();
                    return errorResponse ?? new ServiceResponse<LoginResponse>()
                        .AddError(Err.Net.SimpleStatusError, response.StatusCode);
                }

                var serviceResponse = await response.Content.ReadFromJsonAsync<ServiceResponse<LoginResponse>>();

                if (serviceResponse?.Status == true && serviceResponse.Data != null)
                {
                    _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", serviceResponse.Data.Token);
                    await _authStateService.SetUserAsync(serviceResponse.Data, serviceResponse.Data.Token);
                    await _permissionService.LoadPermissionsAsync();
                }

                return serviceResponse ?? new ServiceResponse<LoginResponse>()
                    .AddError(Err.Net.ResponseProcessingError);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<LoginResponse>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// Both branches read the body the same way. They differ only in the fallback when it
        /// deserializes to null: ResponseProcessingError for a 2xx reply, SimpleStatusError with
        /// the status code otherwise.
        /// </summary>
        public async Task<ServiceResponse<TwoFactorSetupResponse>> SetupTwoFactorAsync()
        {
            try
            {
                var response = await _httpClient.PostAsync("auth/2fa/setup", null);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<TwoFactorSetupResponse>>()
                           ?? new ServiceResponse<TwoFactorSetupResponse>().AddError(Err.Net.ResponseProcessingError);
                }
                return await response.Content.ReadFromJsonAsync<ServiceResponse<TwoFactorSetupResponse>>()
                       ?? new ServiceResponse<TwoFactorSetupResponse>().AddError(Err.Net.SimpleStatusError, response.StatusCode);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<TwoFactorSetupResponse>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// Same body-reading and null-fallback pattern as SetupTwoFactorAsync, sent with the
        /// current Bearer header.
        /// </summary>
        public async Task<ServiceResponse<bool>> VerifyTwoFactorSetupAsync(VerifyTwoFactorSetupRequest request)
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/2fa/verify", request);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>()
                           ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
                }
                return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>()
                       ?? new ServiceResponse<bool>().AddError(Err.Net.SimpleStatusError, response.StatusCode);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as VerifyTwoFactorSetupAsync. The header is not cleared, so the call goes
        /// out under the signed-in user's token.
        /// </summary>
        public async Task<ServiceResponse<bool>> DisableTwoFactorAsync(DisableTwoFactorRequest request)
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync("auth/2fa/disable", request);
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>()
                           ?? new ServiceResponse<bool>().AddError(Err.Net.ResponseProcessingError);
                }
                return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>()
                       ?? new ServiceResponse<bool>().AddError(Err.Net.SimpleStatusError, response.StatusCode);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<bool>().AddError(ex.Message);
            }
        }
    }
}
