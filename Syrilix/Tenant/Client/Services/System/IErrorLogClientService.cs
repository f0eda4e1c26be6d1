/*
 * Client contract for the error log: a paged log search, aggregate log statistics and the list of
 * log category names, each wrapped in ServiceResponse.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Admin.System;

namespace Syrilix.Tenant.Client.Services.System;

public interface IErrorLogClientService
{
    Task<ServiceResponse<PagedResult<LogItem>>> SearchLogsAsync(SearchLogRequest request, CancellationToken ct = default);
    Task<ServiceResponse<LogStatsResponse>> GetLogStatsAsync(CancellationToken ct = default);
    Task<ServiceResponse<List<string>>> GetLogCategoriesAsync(CancellationToken ct = default);
}
