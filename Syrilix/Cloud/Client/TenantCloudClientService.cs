using System.Net.Http.Json;
using Syrilix.Cloud.Contracts;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;

namespace Syrilix.Cloud.Client;

/// <summary>
/// Implementación cliente para consumo remoto de la configuración de nube del Tenant.
/// </summary>
public class TenantCloudClientService : ITenantCloudClientService
{
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Inicializa una nueva instancia del servicio cliente de configuración de nube.
    /// </summary>
    /// <param name="httpClient">Cliente HTTP configurado.</param>
    public TenantCloudClientService(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    private string BuildUrl(string endpoint)
    {
        var baseUrl = _httpClient.BaseAddress?.ToString() ?? string.Empty;
        if (baseUrl.EndsWith("/api/") || baseUrl.EndsWith("/api"))
            return endpoint.TrimStart('/');
        return "api/" + endpoint.TrimStart('/');
    }

    private static async Task<ServiceResponse<T>> ReadServiceResponseAsync<T>(
        HttpResponseMessage httpResponse,
        CancellationToken ct)
    {
        ServiceResponse<T>? payload = null;
        try
        {
            // A null ContentLength, as with chunked bodies, still attempts the read. Parse
            // failures leave payload null.
            if (httpResponse.Content.Headers.ContentLength != 0)
            {
                payload = await httpResponse.Content.ReadFromJsonAsync<ServiceResponse<T>>(ct);
            }
        }
        catch
        {
            // Ignoramos errores de deserialización de cuerpo si el servidor retorna texto plano
        }

        // On success, an empty or unreadable body becomes an EmptyServerResponse error.
        if (httpResponse.IsSuccessStatusCode)
        {
            return payload ?? new ServiceResponse<T>().AddError(Err.Net.EmptyServerResponse);
        }

        // Error precedence is: the server's failure envelope, then its Message, then the HTTP code
        // plus reason phrase.
        if (payload != null && !payload.Status)
        {
            return payload;
        }

        if (payload != null && !string.IsNullOrWhiteSpace(payload.Message))
        {
            return new ServiceResponse<T>().AddError(payload.Message);
        }

        return new ServiceResponse<T>().AddError(
            Err.Net.HttpCodeReason,
            (int)httpResponse.StatusCode,
            httpResponse.ReasonPhrase);
    }

    /// <summary>
    /// Consulta la configuración de nube actual del Tenant en el servidor.
    /// </summary>
    public async Task<ServiceResponse<GetTenantCloudConfigResponse>> GetConfigAsync(CancellationToken ct = default)
    {
        try
        {
            // The same route serves both reading (GET here) and saving (POST in SaveConfigAsync).
            var endpoint = BuildUrl("CloudConfig/config");
            using var httpResponse = await _httpClient.GetAsync(endpoint, ct);
            return await ReadServiceResponseAsync<GetTenantCloudConfigResponse>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            // Cancellation is also caught here and returned as an error response.
            return new ServiceResponse<GetTenantCloudConfigResponse>().AddError(Err.Net.ConnectionError, ex.Message);
        }
    }

    /// <summary>
    /// Guarda la configuración de nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<GetTenantCloudConfigResponse>> SaveConfigAsync(
        SaveTenantCloudConfigRequest request,
        CancellationToken ct = default)
    {
        try
        {
            var endpoint = BuildUrl("CloudConfig/config");
            // The request, including CredentialsJsonOrKey, is serialized as JSON into the POST
            // body.
            using var httpResponse = await _httpClient.PostAsJsonAsync(endpoint, request, ct);
            return await ReadServiceResponseAsync<GetTenantCloudConfigResponse>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<GetTenantCloudConfigResponse>().AddError("Error al guardar: " + ex.Message);
        }
    }

    /// <summary>
    /// Solicita al servidor una prueba de conexión con las credenciales indicadas.
    /// </summary>
    public async Task<ServiceResponse<TestCloudConnectionResponse>> TestConnectionAsync(
        SaveTenantCloudConfigRequest request,
        CancellationToken ct = default)
    {
        try
        {
            var endpoint = BuildUrl("CloudConfig/test");
            using var httpResponse = await _httpClient.PostAsJsonAsync(endpoint, request, ct);
            return await ReadServiceResponseAsync<TestCloudConnectionResponse>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<TestCloudConnectionResponse>().AddError("Error al probar conexión: " + ex.Message);
        }
    }

    /// <summary>
    /// Obtiene la URL de conexión mediante Google OAuth 2.0.
    /// </summary>
    public async Task<ServiceResponse<string>> GetGoogleAuthUrlAsync(CancellationToken ct = default)
    {
        try
        {
            var endpoint = BuildUrl("CloudConfig/google/auth-url");
            using var httpResponse = await _httpClient.GetAsync(endpoint, ct);
            return await ReadServiceResponseAsync<string>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            return new ServiceResponse<string>().AddError("Error al obtener URL de autenticación: " + ex.Message);
        }
    }

    /// <summary>
    /// Desconecta la cuenta de Google vinculada a la nube del Tenant.
    /// </summary>
    public async Task<ServiceResponse<bool>> DisconnectGoogleAsync(CancellationToken ct = default)
    {
        try
        {
            var endpoint = BuildUrl("CloudConfig/google/disconnect");
            // An empty object is posted so the request carries a JSON body of "{}".
            using var httpResponse = await _httpClient.PostAsJsonAsync(endpoint, new { }, ct);
            return await ReadServiceResponseAsync<bool>(httpResponse, ct);
        }
        catch (Exception ex)
        {
            // Any exception, including cancellation, is returned as a failed response with the
            // exception message appended.
            return new ServiceResponse<bool>().AddError("Error al desvincular: " + ex.Message);
        }
    }
}
