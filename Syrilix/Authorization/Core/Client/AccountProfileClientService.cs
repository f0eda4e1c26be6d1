/*
 * Calls the server's profile, password and two-factor endpoints over a supplied HttpClient and
 * returns their ServiceResponse payloads. Every method routes its path through BuildUrl and
 * deserializes the JSON body. A null body is replaced by an EmptyServerResponse error, and any
 * thrown exception becomes an error response carrying the exception message, so callers always get
 * a response object instead of an exception.
 */
using System.Net.Http.Json;
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.Authorization.Core.Client;

public class AccountProfileClientService : IAccountProfileClientService
{
    private readonly HttpClient _httpClient;

    public AccountProfileClientService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// Avoids a doubled api segment: with a base address ending in /api/, "/auth/profile" becomes
    /// "auth/profile"; otherwise, including when BaseAddress is null, it becomes
    /// "api/auth/profile".
    /// </summary>
    private string BuildUrl(string endpoint)
    {
        var baseAddress = _httpClient.BaseAddress?.ToString() ?? string.Empty;
        if (baseAddress.EndsWith("/api/", StringComparison.OrdinalIgnoreCase))
        {
            return endpoint.TrimStart('/');
        }
        return "api/" + endpoint.TrimStart('/');
    }

    public async Task<ServiceResponse<UserProfileDto?>> GetMyProfileAsync(CancellationToken ct = default)
    {
        try
        {
            // GetFromJsonAsync throws on a non-success status, so HTTP failures here land in the
            // catch block rather than in a returned body.
            return await _httpClient.GetFromJsonAsync<ServiceResponse<UserProfileDto?>>(BuildUrl("auth/profile"), ct) 
                ?? new ServiceResponse<UserProfileDto?>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            // Catching Exception also turns a cancellation through ct into an error response
            // instead of letting it propagate.
            return new ServiceResponse<UserProfileDto?>().AddError($"Error al obtener el perfil: {ex.Message}");
        }
    }

    public async Task<ServiceResponse<UserProfileDto?>> UpdateMyProfileAsync(UpdateUserProfileRequest request, CancellationToken ct = default)
    {
        try
        {
            // The status code is not inspected; the body is read as a ServiceResponse whatever the
            // status, and a body that is not such JSON throws into the catch.
            var response = await _httpClient.PutAsJsonAsync(BuildUrl("auth/profile"), request, ct);
            return await response.Content.ReadFromJsonAsync<ServiceResponse<UserProfileDto?>>(ct) 
                ?? new ServiceResponse<UserProfileDto?>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<UserProfileDto?>().AddError($"Error al guardar el perfil: {ex.Message}");
        }
    }

    public async Task<ServiceResponse<bool>> ChangePasswordAsync(AccountChangePasswordRequest request, CancellationToken ct = default)
    {
        try
        {
            // Follows the same pattern as UpdateMyProfileAsync: post the request, then read the
            // body regardless of status.
            var response = await _httpClient.PostAsJsonAsync(BuildUrl("auth/change-password"), request, ct);
            return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) 
                ?? new ServiceResponse<bool>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<bool>().AddError($"Error al cambiar la contraseña: {ex.Message}");
        }
    }

    public async Task<ServiceResponse<TwoFactorSetupResponse?>> SetupTwoFactorAsync(CancellationToken ct = default)
    {
        try
        {
            // Posts with no content, and the response body is read as a TwoFactorSetupResponse
            // wrapper.
            var response = await _httpClient.PostAsync(BuildUrl("auth/2fa/setup"), null, ct);
            return await response.Content.ReadFromJsonAsync<ServiceResponse<TwoFactorSetupResponse?>>(ct) 
                ?? new ServiceResponse<TwoFactorSetupResponse?>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<TwoFactorSetupResponse?>().AddError($"Error al iniciar 2FA: {ex.Message}");
        }
    }

    public async Task<ServiceResponse<bool>> VerifyTwoFactorSetupAsync(VerifyTwoFactorSetupRequest request, CancellationToken ct = default)
    {
        try
        {
            var response = await _httpClient.PostAsJsonAsync(BuildUrl("auth/2fa/verify"), request, ct);
            return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) 
                ?? new ServiceResponse<bool>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<bool>().AddError($"Error al verificar 2FA: {ex.Message}");
        }
    }

    public async Task<ServiceResponse<bool>> DisableTwoFactorAsync(DisableTwoFactorRequest request, CancellationToken ct = default)
    {
        try
        {
            // Sends a request body, unlike setup, which posts none.
            var response = await _httpClient.PostAsJsonAsync(BuildUrl("auth/2fa/disable"), request, ct);
            return await response.Content.ReadFromJsonAsync<ServiceResponse<bool>>(ct) 
                ?? new ServiceResponse<bool>().AddError(Err.Net.EmptyServerResponse);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<bool>().AddError($"Error al desactivar 2FA: {ex.Message}");
        }
    }
}
