/*
 * Exposes VAT-style rate records through AdminClientHttpHelper.SendServiceResponseAsync: paged
 * search, a filtered lookup, and get, create, update and delete by int id. Each method only builds
 * the path and body; the helper sends the request and produces the ServiceResponse. The lookup is
 * the one call that assembles several optional query parameters.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Ivas;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients
{
    public class AdminIvaClient : IAdminIvaClient
    {
        private readonly HttpClient _httpClient;
        private readonly IOptions<SyrilixAdminClientOptions>? _options;

        public AdminIvaClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
        {
            _httpClient = httpClient;
            _options = options;
        }

        /// <summary>
        /// A null search request is replaced by a default one, so a body is always posted.
        /// </summary>
        public Task<ServiceResponse<PagedResult<IvaItem>>> SearchIvasAsync(SearchIvaRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<PagedResult<IvaItem>>(_httpClient, HttpMethod.Post, "api/ivas/search", request ?? new SearchIvaRequest(), _options?.Value, authToken, ct);

        public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetIvaLookupAsync(LookupRequest? request = null, bool? forClient = null, bool? forProvider = null, int? take = 50, string? authToken = null, CancellationToken ct = default)
        {
            // Capacity 3 matches the most parameters that can be added: forClient, forProvider and
            // take.
            var q = new List<string>(3);
            // bool.ToString gives "True" or "False", so it is lowered to the "true"/"false" form
            // used in the query.
            if (forClient.HasValue) q.Add("forClient=" + forClient.Value.ToString().ToLowerInvariant());
            if (forProvider.HasValue) q.Add("forProvider=" + forProvider.Value.ToString().ToLowerInvariant());
            if (take.HasValue) q.Add($"take={take.Value}");
            // Only the parameters that have values are joined. For example, forClient=true,
            // forProvider=null and take=50 give "api/ivas/lookup?forClient=true&take=50". If all
            // three are null, the bare path is used without a trailing "?".
            var uri = q.Count > 0 ? "api/ivas/lookup?" + string.Join("&", q) : "api/ivas/lookup";
            // The query string carries the filters, while the LookupRequest, or a default one when
            // null, is sent as the POST body.
            return AdminClientHttpHelper.SendServiceResponseAsync<IReadOnlyList<LookupItemDTO>>(_httpClient, HttpMethod.Post, uri, request ?? new LookupRequest(), _options?.Value, authToken, ct);
        }

        public Task<ServiceResponse<GetIvaResponse>> GetIvaAsync(int id, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<GetIvaResponse>(_httpClient, HttpMethod.Get, $"api/ivas/{id}", null, _options?.Value, authToken, ct);

        public Task<ServiceResponse<SaveIvaResponse>> CreateIvaAsync(SaveIvaRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<SaveIvaResponse>(_httpClient, HttpMethod.Post, "api/ivas", request, _options?.Value, authToken, ct);

        public Task<ServiceResponse<SaveIvaResponse>> UpdateIvaAsync(int id, SaveIvaRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<SaveIvaResponse>(_httpClient, HttpMethod.Put, $"api/ivas/{id}", request, _options?.Value, authToken, ct);

        public Task<ServiceResponse<DeleteIvaResponse>> DeleteIvaAsync(int id, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<DeleteIvaResponse>(_httpClient, HttpMethod.Delete, $"api/ivas/{id}", null, _options?.Value, authToken, ct);
    }
}
