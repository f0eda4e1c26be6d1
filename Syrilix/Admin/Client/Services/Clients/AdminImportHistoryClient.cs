/*
 * Reads and records import history through AdminClientHttpHelper.SendServiceResponseAsync. The
 * history list can be filtered by an application code, a single job is fetched by its Guid, and a
 * new entry is created with a POST body. Every call returns the helper's ServiceResponse as is.
 */
using Microsoft.Extensions.Options;
using Syrilix.Admin.Client.Services.Helpers;
using Syrilix.Admin.Models.Imports;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients
{
    public sealed class AdminImportHistoryClient : IAdminImportHistoryClient
    {
        private readonly HttpClient _httpClient;
        private readonly IOptions<SyrilixAdminClientOptions>? _options;

        public AdminImportHistoryClient(HttpClient httpClient, IOptions<SyrilixAdminClientOptions>? options = null)
        {
            _httpClient = httpClient;
            _options = options;
        }

        public Task<ServiceResponse<List<AdminImportHistoryItem>>> GetHistoryAsync(string? appCode = null, string? authToken = null, CancellationToken ct = default)
        {
            // A null, empty or whitespace-only appCode means no filter. Otherwise the code is
            // trimmed and escaped, so " ab c " becomes "api/import-history?appCode=ab%20c".
            var uri = string.IsNullOrWhiteSpace(appCode)
                ? "api/import-history"
                : $"api/import-history?appCode={Uri.EscapeDataString(appCode.Trim())}";
            return AdminClientHttpHelper.SendServiceResponseAsync<List<AdminImportHistoryItem>>(
                _httpClient, HttpMethod.Get, uri, null, _options?.Value, authToken, ct);
        }

        public Task<ServiceResponse<AdminImportHistoryDetailDto>> GetDetailAsync(Guid jobId, string? authToken = null, CancellationToken ct = default)
        {
            return AdminClientHttpHelper.SendServiceResponseAsync<AdminImportHistoryDetailDto>(
                _httpClient, HttpMethod.Get, $"api/import-history/{jobId}", null, _options?.Value, authToken, ct);
        }

        /// <summary>
        /// The response holds the created history item, typed like an entry of the list.
        /// </summary>
        public Task<ServiceResponse<AdminImportHistoryItem>> CreateAsync(CreateImportHistoryRequest request, string? authToken = null, CancellationToken ct = default)
        {
            return AdminClientHttpHelper.SendServiceResponseAsync<AdminImportHistoryItem>(
                _httpClient, HttpMethod.Post, "api/import-history", request, _options?.Value, authToken, ct);
        }
    }
}
