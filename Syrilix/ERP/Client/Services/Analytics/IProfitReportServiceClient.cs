/*
 * Declares a single call that builds a profit report from a request.
 */
using Syrilix.ERP.Models.Analytics;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Analytics;

public interface IProfitReportServiceClient
{
    Task<ServiceResponse<ProfitReportResponse>> GetProfitReportAsync(ProfitReportRequest request, CancellationToken ct = default);
}
