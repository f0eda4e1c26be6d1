/*
 * Builds Admin API requests and turns their answers into ServiceResponse<T>. CreateRequest sets
 * the JSON body, bearer token and tenant headers. ParseServiceResponseAsync reads the envelope and
 * maps empty, unreadable or failed answers to errors. SendServiceResponseAsync chains the two and
 * converts network failures and timeouts to errors, while a cancellation requested through ct
 * propagates.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Client.Services.Helpers;

/// <summary>
/// Shared request building and ServiceResponse reading of the typed Admin API clients.
/// </summary>
public static class AdminClientHttpHelper
{
    /// <summary>
    /// Header names under which CreateRequest sends the tenant id and slug.
    /// </summary>
    public const string TenantIdHeader = "X-Tenant-Id";
    public const string TenantSlugHeader = "X-Tenant-Slug";

    /// <summary>
    /// Builds a request with the JSON body, the bearer token (the given one, else the options') and the tenant headers.
    /// </summary>
    public static HttpRequestMessage CreateRequest(
        HttpMethod method,
        string path,
        object? body = null,
        SyrilixAdminClientOptions? options = null,
        string? authToken = null,
        Guid? tenantId = null,
        string? tenantSlug = null)
    {
        var request = new HttpRequestMessage(method, path);

        if (body is not null)
        {
            // Serialized by runtime type with JsonHelper's shared options, so properties of a
            // derived body object are included.
            request.Content = JsonContent.Create(body, body.GetType(), options: JsonHelper.DefaultOptions);
        }

        // An explicit authToken wins over options.AuthToken; with neither, no Authorization header
        // is set.
        var token = authToken ?? options?.AuthToken;
        if (!string.IsNullOrWhiteSpace(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        // Guid.Empty counts as no tenant, so no id header is sent for it.
        if (tenantId.HasValue && tenantId.Value != Guid.Empty)
        {
            request.Headers.TryAddWithoutValidation(TenantIdHeader, tenantId.Value.ToString());
        }

        if (!string.IsNullOrWhiteSpace(tenantSlug))
        {
            request.Headers.TryAddWithoutValidation(TenantSlugHeader, tenantSlug.Trim());
        }

        return request;
    }

    /// <summary>
    /// Reads the ServiceResponse envelope of an Admin API answer; an HTTP failure or an unreadable body becomes an error.
    /// </summary>
    public static async Task<ServiceResponse<T>> ParseServiceResponseAsync<T>(HttpResponseMessage response, CancellationToken ct = default)
    {
        var content = await response.Content.ReadAsStringAsync(ct);

        // An empty body on success is reported as an empty server response; on failure it becomes
        // HttpError with the status code and reason phrase.
        if (string.IsNullOrWhiteSpace(content))
        {
            return response.IsSuccessStatusCode
                ? new ServiceResponse<T>().AddError(Err.Net.EmptyAdminServerResponse)
                : new ServiceResponse<T>().AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
        }

        ServiceResponse<T>? serviceResponse;
        try
        {
            serviceResponse = JsonSerializer.Deserialize<ServiceResponse<T>>(content, JsonHelper.DefaultOptions);
        }
        catch (JsonException ex)
        {
            // An unparseable body on success reports the JSON error message; on failure the HTTP
            // status is reported instead.
            return response.IsSuccessStatusCode
                ? new ServiceResponse<T>().AddError(Err.Net.ResponseProcessingDetails, ex.Message)
                : new ServiceResponse<T>().AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
        }

        // A body of literal JSON null deserializes to null and gets the same mapping as an empty
        // body.
        if (serviceResponse is null)
        {
            return response.IsSuccessStatusCode
                ? new ServiceResponse<T>().AddError(Err.Net.EmptyAdminServerResponse)
                : new ServiceResponse<T>().AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
        }

        // Example: a 500 whose envelope says Status true gets the HttpError added, so the failure
        // status is not lost. An envelope already reporting failure is returned as it came.
        if (!response.IsSuccessStatusCode && serviceResponse.Status)
        {
            serviceResponse.AddError(Err.Net.HttpError, (int)response.StatusCode, response.ReasonPhrase ?? string.Empty);
        }

        return serviceResponse;
    }

    /// <summary>
    /// Sends one call to the Admin API and reads its ServiceResponse; network failures and timeouts become an error.
    /// </summary>
    public static async Task<ServiceResponse<T>> SendServiceResponseAsync<T>(
        HttpClient httpClient,
        HttpMethod method,
        string path,
        object? body = null,
        SyrilixAdminClientOptions? options = null,
        string? authToken = null,
        CancellationToken ct = default)
    {
        try
        {
            // No tenant id or slug is passed, so requests sent through this method carry no tenant
            // headers.
            using var request = CreateRequest(method, path, body, options, authToken);
            using var response = await httpClient.SendAsync(request, ct);
            // The body is parsed inside the using scope, before the request and response are
            // disposed.
            return await ParseServiceResponseAsync<T>(response, ct);
        }
        catch (HttpRequestException ex)
        {
            return new ServiceResponse<T>().AddError(Err.Net.ConnectionError, ex.Message);
        }
        catch (OperationCanceledException ex) when (!ct.IsCancellationRequested)
        {
            // A cancellation the caller did not request comes from the HttpClient timeout and
            // becomes RequestTimeout.
            return new ServiceResponse<T>().AddError(Err.Net.RequestTimeout, ex.Message);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // OperationCanceledException is excluded here, so a cancellation requested through ct
            // propagates to the caller.
            return new ServiceResponse<T>().AddError(Err.Net.AdminApiCommunicationError, ex.Message);
        }
    }
}
