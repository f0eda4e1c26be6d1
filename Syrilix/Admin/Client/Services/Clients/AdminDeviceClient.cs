/*
 * Calls the device endpoints of the admin API over one injected HttpClient, using its own JSON
 * settings. Validation is an unauthenticated GET that carries its query in the URL. The listing,
 * registration and deactivation calls build a request, add a bearer token through
 * SetAuthorizationHeader and send it. Non-success statuses become null, an empty list or false.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Syrilix.Admin.Models.Devices;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients
{
    public class AdminDeviceClient : IAdminDeviceClient
    {
        /// <summary>
        /// When reading, property names match regardless of case; when writing, they are
        /// camelCased. These settings replace the JsonHelper.DefaultOptions used by the sibling
        /// clients.
        /// </summary>
        private static readonly JsonSerializerOptions JsonOptions = new()
        {
            PropertyNameCaseInsensitive = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
        };

        private readonly HttpClient _httpClient;
        private readonly IOptions<SyrilixAdminClientOptions>? _options;

        public AdminDeviceClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
        {
            _httpClient = httpClient;
            _options = options;
        }

        private void SetAuthorizationHeader(HttpRequestMessage request, string? authToken)
        {
            // As in the other clients, a non-null authToken beats the configured one even when it
            // is blank, and a blank token adds no header.
            var tokenToUse = authToken ?? _options?.Value.AuthToken;
            if (!string.IsNullOrWhiteSpace(tokenToUse))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenToUse);
            }
        }

        public async Task<LicenseValidationResult?> ValidateDeviceAsync(Guid tenantId, string hardwareId, CancellationToken ct = default)
        {
            // The hardware id is escaped, so "a b&c" becomes "a%20b%26c". A null hardwareId makes
            // Uri.EscapeDataString throw before any request is sent.
            var path = $"api/devices/validate?tenantId={tenantId}&hardwareId={Uri.EscapeDataString(hardwareId)}";
            // SetAuthorizationHeader is not called here, so only headers already configured on the
            // HttpClient itself go out.
            var res = await _httpClient.GetAsync(path, ct);
            if (!res.IsSuccessStatusCode)
            {
                return null;
            }
            return await res.Content.ReadFromJsonAsync<LicenseValidationResult>(JsonOptions, ct);
        }

        public async Task<List<UserDeviceDto>> GetDevicesAsync(string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Get, "api/devices");
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            if (!res.IsSuccessStatusCode)
            {
                return new List<UserDeviceDto>();
            }
            // A JSON null body is turned into an empty list, so callers never get null.
            return await res.Content.ReadFromJsonAsync<List<UserDeviceDto>>(JsonOptions, ct) ?? new List<UserDeviceDto>();
        }

        public async Task<bool> RegisterDeviceAsync(RegisterDeviceRequest request, string? authToken = null, CancellationToken ct = default)
        {
            // The body is serialized with the camelCase settings above.
            using var req = new HttpRequestMessage(HttpMethod.Post, "api/devices") { Content = JsonContent.Create(request, options: JsonOptions) };
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            return res.IsSuccessStatusCode;
        }

        public async Task<bool> DeactivateDeviceAsync(Guid id, string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Delete, $"api/devices/{id}");
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            return res.IsSuccessStatusCode;
        }
    }
}
