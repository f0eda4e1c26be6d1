/*
 * Read-only client for the error log. It has a POSTed search that returns a paged LogItem result,
 * plus GETs for aggregate stats and for the category list, all under ErrorLog/.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Admin.System;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.System;

public class ErrorLogClientService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IErrorLogClientService
{
    /// <summary>
    /// The search filters travel in the request body, not in the query string.
    /// </summary>
    public async Task<ServiceResponse<PagedResult<LogItem>>> SearchLogsAsync(SearchLogRequest request, CancellationToken ct = default)
        => await PostAsync<PagedResult<LogItem>>("ErrorLog/search", request, ct);

    public async Task<ServiceResponse<LogStatsResponse>> GetLogStatsAsync(CancellationToken ct = default)
        => await GetAsync<LogStatsResponse>("ErrorLog/stats", ct);

    public async Task<ServiceResponse<List<string>>> GetLogCategoriesAsync(CancellationToken ct = default)
        => await GetAsync<List<string>>("ErrorLog/categories", ct);
}
