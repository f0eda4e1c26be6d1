/*
 * Declares the admin client for logs: a query driven by GetLogsRequest, log statistics, log lookup
 * data, and writing a log entry. All four methods return ServiceResponse, and CreateLogAsync
 * reports its outcome as a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Logging;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminLogClient
{
    Task<ServiceResponse<GetLogsResponse>> GetLogsAsync(GetLogsRequest request, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<GetLogStatsResponse>> GetLogStatsAsync(string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<GetLogLookupsResponse>> GetLogLookupsAsync(string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<bool>> CreateLogAsync(CreateLogRequest request, string? authToken = null, CancellationToken ct = default);
}
