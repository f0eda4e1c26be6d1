using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Admin.Client.Services.Clients;
using Syrilix.Admin.Models.Logging;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Client implementation for querying and creating application logs in the Admin service.
/// </summary>
public class AdminLogClient : IAdminLogClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase
    };

    public AdminLogClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    private void SetAuthorizationHeader(HttpRequestMessage request, string? authToken)
    {
        var token = authToken ?? _options?.Value.AuthToken;
        if (!string.IsNullOrWhiteSpace(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }

    public async Task<ServiceResponse<GetLogsResponse>> GetLogsAsync(GetLogsRequest request, string? authToken = null, CancellationToken ct = default)
    {
        var queryParams = new List<string>
        {
            $"page={request.Page}",
            $"pageSize={request.PageSize}"
        };

        if (!string.IsNullOrWhiteSpace(request.Level)) queryParams.Add("level=" + Uri.EscapeDataString(request.Level));
        if (!string.IsNullOrWhiteSpace(request.Category)) queryParams.Add("category=" + Uri.EscapeDataString(request.Category));
        if (!string.IsNullOrWhiteSpace(request.UserId)) queryParams.Add("userId=" + Uri.EscapeDataString(request.UserId));
        if (request.DateFrom.HasValue) queryParams.Add("dateFrom=" + Uri.EscapeDataString(request.DateFrom.Value.ToString("O")));
        if (request.DateTo.HasValue) queryParams.Add("dateTo=" + Uri.EscapeDataString(request.DateTo.Value.ToString("O")));
        if (!string.IsNullOrWhiteSpace(request.Search)) queryParams.Add("search=" + Uri.EscapeDataString(request.Search));

        var url = "api/logs?" + string.Join("&", queryParams);

        using var req = new HttpRequestMessage(HttpMethod.Get, url);
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return new ServiceResponse<GetLogsResponse>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
        }

        var serviceResponse = await res.Content.ReadFromJsonAsync<ServiceResponse<GetLogsResponse>>(JsonOptions, ct);
        return serviceResponse ?? new ServiceResponse<GetLogsResponse>().AddError(Err.Log.EmptyServiceResponse);
    }

    public async Task<ServiceResponse<GetLogStatsResponse>> GetLogStatsAsync(string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, "api/logs/stats");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return new ServiceResponse<GetLogStatsResponse>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
        }

        var serviceResponse = await res.Content.ReadFromJsonAsync<ServiceResponse<GetLogStatsResponse>>(JsonOptions, ct);
        return serviceResponse ?? new ServiceResponse<GetLogStatsResponse>().AddError(Err.Log.EmptyStatsResponse);
    }

    public async Task<ServiceResponse<GetLogLookupsResponse>> GetLogLookupsAsync(string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Get, "api/logs/lookups");
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return new ServiceResponse<GetLogLookupsResponse>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
        }

        var serviceResponse = await res.Content.ReadFromJsonAsync<ServiceResponse<GetLogLookupsResponse>>(JsonOptions, ct);
        return serviceResponse ?? new ServiceResponse<GetLogLookupsResponse>().AddError(Err.Log.EmptyLookupsResponse);
    }

    public async Task<ServiceResponse<bool>> CreateLogAsync(CreateLogRequest request, string? authToken = null, CancellationToken ct = default)
    {
        using var req = new HttpRequestMessage(HttpMethod.Post, "api/logs") { Content = JsonContent.Create(request, options: JsonOptions) };
        SetAuthorizationHeader(req, authToken);

        var res = await _httpClient.SendAsync(req, ct);

        if (!res.IsSuccessStatusCode)
        {
            return new ServiceResponse<bool>().AddError(Err.Net.HttpError, (int)res.StatusCode, res.ReasonPhrase);
        }

        var serviceResponse = await res.Content.ReadFromJsonAsync<ServiceResponse<bool>>(JsonOptions, ct);
        return serviceResponse ?? new ServiceResponse<bool>().AddError(Err.Log.EmptyCreateResponse);
    }
}
