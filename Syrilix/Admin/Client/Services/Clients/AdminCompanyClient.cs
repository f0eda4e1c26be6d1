/*
 * Wraps the company endpoints of an admin HTTP API in typed async calls over one injected
 * HttpClient. Most methods build a request on a relative "api/company" path, attach a bearer token
 * through SetAuthorizationHeader, send it and map the result. A non-success status becomes an
 * empty list, null or false rather than an exception. GetPublicNameAsync instead builds its
 * request with AdminClientHttpHelper and returns the parsed ServiceResponse.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Companies;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients
{
    public class AdminCompanyClient : IAdminCompanyClient
    {
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Nullable, so the client works without configuration; in that case only a per-call token
        /// can authorize a request.
        /// </summary>
        private readonly IOptions<SyrilixAdminClientOptions>? _options;

        public AdminCompanyClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
        {
            _httpClient = httpClient;
            _options = options;
        }

        /// <summary>
        /// The explicit token wins over the configured one only when it is not null. Because `??`
        /// does not fall back on blank text, an authToken of "  " is chosen, then rejected by the
        /// whitespace check, and the request goes out with no Authorization header.
        /// </summary>
        private void SetAuthorizationHeader(HttpRequestMessage request, string? authToken)
        {
            var tokenToUse = authToken ?? _options?.Value.AuthToken;
            if (!string.IsNullOrWhiteSpace(tokenToUse))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", tokenToUse);
            }
        }

        public async Task<List<CompanyDto>> GetCompaniesAsync(string? authToken = null, CancellationToken ct = default)
        {
            // The relative path needs the HttpClient to have a BaseAddress. Network failures and
            // cancellation still surface as exceptions; only HTTP error statuses are turned into
            // empty results.
            using var req = new HttpRequestMessage(HttpMethod.Get, "api/company");
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            if (!res.IsSuccessStatusCode)
            {
                return new List<CompanyDto>();
            }
            // A JSON body of null deserializes to null, so it is replaced by an empty list.
            return await res.Content.ReadFromJsonAsync<List<CompanyDto>>(JsonHelper.DefaultOptions, ct) ?? new List<CompanyDto>();
        }

        public async Task<CompanyDto?> GetCompanyByIdAsync(Guid id, string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Get, $"api/company/{id}");
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            if (!res.IsSuccessStatusCode)
            {
                return null;
            }
            return await res.Content.ReadFromJsonAsync<CompanyDto>(JsonHelper.DefaultOptions, ct);
        }

        public async Task<ServiceResponse<string>> GetPublicNameAsync(Guid? tenantId = null, CancellationToken ct = default)
        {
            // An empty Guid counts as no tenant, so the tenantId query parameter is added only for
            // a real id.
            var path = tenantId.HasValue && tenantId.Value != Guid.Empty
                ? $"api/company/public-name?tenantId={tenantId.Value}"
                : "api/company/public-name";
            // This call takes no authToken; tenantId and the configured options go to the helper
            // with the path.
            using var req = AdminClientHttpHelper.CreateRequest(HttpMethod.Get, path, null, _options?.Value, null, tenantId, null);
            using var res = await _httpClient.SendAsync(req, ct);
            return await AdminClientHttpHelper.ParseServiceResponseAsync<string>(res, ct);
        }

        public async Task<bool> CreateCompanyAsync(SaveCompanyRequest request, string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Post, "api/company") { Content = JsonContent.Create(request, options: JsonHelper.DefaultOptions) };
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            // Only the status is reported; any error body from the server is discarded.
            return res.IsSuccessStatusCode;
        }

        public async Task<bool> UpdateCompanyAsync(Guid id, SaveCompanyRequest request, string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Put, $"api/company/{id}") { Content = JsonContent.Create(request, options: JsonHelper.DefaultOptions) };
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            return res.IsSuccessStatusCode;
        }

        public async Task<bool> DeleteCompanyAsync(Guid id, string? authToken = null, CancellationToken ct = default)
        {
            using var req = new HttpRequestMessage(HttpMethod.Delete, $"api/company/{id}");
            SetAuthorizationHeader(req, authToken);
            var res = await _httpClient.SendAsync(req, ct);
            return res.IsSuccessStatusCode;
        }
    }
}
