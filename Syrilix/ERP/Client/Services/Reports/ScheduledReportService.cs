/*
 * Client calls that trigger scheduled reports on the server, either every scheduled report in one
 * run or a single report by id.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Reports;

public class ScheduledReportService : BaseApiService, IScheduledReportService
{
    public ScheduledReportService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<int>> ExecuteScheduledReportsAsync(CancellationToken ct = default)
    {
        // An empty anonymous object fills the body argument that PostAsync takes, since the
        // trigger carries no data of its own.
        return await PostAsync<int>("ScheduledReports/execute", new { }, ct);
    }

    public async Task<ServiceResponse<bool>> RunScheduledReportNowAsync(Guid id, CancellationToken ct = default)
    {
        return await PostAsync<bool>($"ScheduledReports/{id}/run-now", new { }, ct);
    }
}
