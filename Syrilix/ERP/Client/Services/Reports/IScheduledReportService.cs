namespace Syrilix.ERP.Client.Services.Reports;

using Shared.Models;

/// <summary>
/// Offers both a batch run over all scheduled reports and an immediate run of a single report by
/// id.
/// </summary>
public interface IScheduledReportService
{
    /// <summary>
    /// Runs the scheduled report execution process.
    /// </summary>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>The service response containing the count of executed reports.</returns>
    Task<ServiceResponse<int>> ExecuteScheduledReportsAsync(CancellationToken ct = default);

    /// <summary>
    /// Manually executes a specified scheduled report immediately.
    /// </summary>
    /// <param name="id">The scheduled report ID.</param>
    /// <param name="ct">The cancellation token.</param>
    /// <returns>The service response indicating success.</returns>
    Task<ServiceResponse<bool>> RunScheduledReportNowAsync(Guid id, CancellationToken ct = default);
}
