/*
 * Four integer counts for the admin dashboard: active tenants, billing alerts, system alerts and
 * active syncs.
 */
namespace Syrilix.Tenant.Models.Admin.Dashboard;

public class DashboardMetricsResponse
{
    public int ActiveTenantsCount { get; set; }
    public int BillingAlertsCount { get; set; }
    public int SystemAlertsCount { get; set; }
    public int ActiveSyncsCount { get; set; }
}
