/*
 * Exposes CRUD, search and lookup operations for document types as one-line calls into
 * AdminClientHttpHelper.SendServiceResponseAsync. Each call passes the HTTP method, a relative
 * path, an optional body, the configured options and the per-call token. It returns the helper's
 * ServiceResponse unchanged, so status handling and error mapping live in the helper.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.DocTypes;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;
using Microsoft.Extensions.Options;

namespace Syrilix.Admin.Client.Services.Clients
{
    public class AdminDocTypeClient : IAdminDocTypeClient
    {
        private readonly HttpClient _httpClient;
        private readonly IOptions<SyrilixAdminClientOptions>? _options;

        public AdminDocTypeClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
        {
            _httpClient = httpClient;
            _options = options;
        }

        /// <summary>
        /// A null request is replaced by a default SearchDocTypeRequest, so the endpoint always
        /// receives a body.
        /// </summary>
        public Task<ServiceResponse<PagedResult<DocTypeItem>>> SearchDocTypesAsync(SearchDocTypeRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<PagedResult<DocTypeItem>>(_httpClient, HttpMethod.Post, "api/doctypes/search", request ?? new SearchDocTypeRequest(), _options?.Value, authToken, ct);

        /// <summary>
        /// Lookup is a POST so that the LookupRequest can travel as a body, while the size limit
        /// goes in the query.
        /// </summary>
        public Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetDocTypeLookupAsync(LookupRequest? request = null, int? take = 50, string? authToken = null, CancellationToken ct = default)
        {
            // The default take of 50 gives "api/doctypes/lookup?take=50". Passing null sends no
            // limit at all, rather than falling back to 50.
            var uri = take.HasValue ? $"api/doctypes/lookup?take={take.Value}" : "api/doctypes/lookup";
            return AdminClientHttpHelper.SendServiceResponseAsync<IReadOnlyList<LookupItemDTO>>(_httpClient, HttpMethod.Post, uri, request ?? new LookupRequest(), _options?.Value, authToken, ct);
        }

        /// <summary>
        /// Get and delete pass a null body; only the int id in the path picks the record.
        /// </summary>
        public Task<ServiceResponse<GetDocTypeResponse>> GetDocTypeAsync(int id, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<GetDocTypeResponse>(_httpClient, HttpMethod.Get, $"api/doctypes/{id}", null, _options?.Value, authToken, ct);

        public Task<ServiceResponse<SaveDocTypeResponse>> CreateDocTypeAsync(SaveDocTypeRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<SaveDocTypeResponse>(_httpClient, HttpMethod.Post, "api/doctypes", request, _options?.Value, authToken, ct);

        public Task<ServiceResponse<SaveDocTypeResponse>> UpdateDocTypeAsync(int id, SaveDocTypeRequest request, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<SaveDocTypeResponse>(_httpClient, HttpMethod.Put, $"api/doctypes/{id}", request, _options?.Value, authToken, ct);

        public Task<ServiceResponse<DeleteDocTypeResponse>> DeleteDocTypeAsync(int id, string? authToken = null, CancellationToken ct = default)
            => AdminClientHttpHelper.SendServiceResponseAsync<DeleteDocTypeResponse>(_httpClient, HttpMethod.Delete, $"api/doctypes/{id}", null, _options?.Value, authToken, ct);
    }
}
