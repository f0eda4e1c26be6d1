/*
 * Fetches tenant dashboard metrics with a single GET through the inherited helper and returns its
 * ServiceResponse unchanged.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Client.Services.Security;
using Syrilix.Tenant.Models.Admin.Dashboard;
using System.Net.Http.Json;

namespace Syrilix.Tenant.Client.Services.System;

/// <summary>
/// Service for Tenant Dashboard metrics and statistics
/// </summary>
public class DashboardClientService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IDashboardClientService
{
    private const string ApiBase = "dashboard";

    /// <summary>
    /// ApiBase expands this route to dashboard/metrics, and the cancellation token goes straight to
    /// the helper.
    /// </summary>
    public async Task<ServiceResponse<DashboardMetricsResponse>> GetDashboardMetricsAsync(CancellationToken ct = default)
        => await GetAsync<DashboardMetricsResponse>($"{ApiBase}/metrics", ct);
}
