using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Notifications;
using Syrilix.Shared.Models;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients;

/// <summary>
/// Client for the Admin notifications API.
/// </summary>
public sealed class AdminNotificationClient : IAdminNotificationClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptions<SyrilixAdminClientOptions>? _options;

    public AdminNotificationClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
    {
        _httpClient = httpClient;
        _options = options;
    }

    public Task<ServiceResponse<List<UserNotificationDto>>> GetNotificationsAsync(
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<List<UserNotificationDto>>(
            _httpClient,
            HttpMethod.Get,
            "api/notifications",
            null,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<UserNotificationDto>> CreateNotificationAsync(
        CreateNotificationRequest request,
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<UserNotificationDto>(
            _httpClient,
            HttpMethod.Post,
            "api/notifications",
            request,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<bool>> ExistsAsync(
        Guid? userId,
        string type,
        Guid? referenceId = null,
        DateTime? sinceUtc = null,
        string? authToken = null,
        CancellationToken ct = default)
    {
        var queryParams = new List<string> { $"type={Uri.EscapeDataString(type)}" };
        if (userId.HasValue && userId.Value != Guid.Empty)
        {
            queryParams.Add($"userId={userId.Value}");
        }

        if (referenceId.HasValue && referenceId.Value != Guid.Empty)
        {
            queryParams.Add($"referenceId={referenceId.Value}");
        }

        if (sinceUtc.HasValue)
        {
            queryParams.Add("sinceUtc=" + Uri.EscapeDataString(sinceUtc.Value.ToString("O")));
        }

        return AdminClientHttpHelper.SendServiceResponseAsync<bool>(
            _httpClient,
            HttpMethod.Get,
            "api/notifications/exists?" + string.Join("&", queryParams),
            null,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<bool>> MarkAsReadAsync(
        Guid id,
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<bool>(
            _httpClient,
            HttpMethod.Put,
            $"api/notifications/{id}/read",
            null,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<bool>> MarkAllAsReadAsync(
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<bool>(
            _httpClient,
            HttpMethod.Put,
            "api/notifications/read-all",
            null,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<bool>> DeleteNotificationAsync(
        Guid id,
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<bool>(
            _httpClient,
            HttpMethod.Delete,
            $"api/notifications/{id}",
            null,
            _options?.Value,
            authToken,
            ct);
    }

    public Task<ServiceResponse<bool>> ClearReadNotificationsAsync(
        string? authToken = null,
        CancellationToken ct = default)
    {
        return AdminClientHttpHelper.SendServiceResponseAsync<bool>(
            _httpClient,
            HttpMethod.Post,
            "api/notifications/clear-read",
            null,
            _options?.Value,
            authToken,
            ct);
    }
}
