/*
 * Client contract that fetches the dashboard metrics as one ServiceResponse-wrapped result,
 * cancellable through the optional token.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Admin.Dashboard;

namespace Syrilix.Tenant.Client.Services.System;

public interface IDashboardClientService
{
    Task<ServiceResponse<DashboardMetricsResponse>> GetDashboardMetricsAsync(CancellationToken ct = default);
}
