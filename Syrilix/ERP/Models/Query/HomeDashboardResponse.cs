/*
 * Combines headline totals, the chart data of DashboardDataResponse and three recent-activity
 * lists into one home dashboard payload. It also records when the payload was built, how long that
 * took and the date range it covers.
 */
namespace Syrilix.ERP.Models.Query;

public class HomeDashboardResponse
{
    public decimal MonthSalesTotal { get; set; }
    public int TodaySalesCount { get; set; }
    public int LowStockCount { get; set; }
    public DashboardDataResponse Charts { get; set; } = new();

    public List<SaleSummaryItem> LatestSales { get; set; } = [];
    public List<TopProductItem> TopProductsList { get; set; } = [];
    public List<AuditTrailItem> AuditTrail { get; set; } = [];

    public DateTime GeneratedAt { get; set; }
    /// <summary>
    /// ExecutionTimeMs is a whole number of milliseconds. No DateTime kind is fixed here, so the
    /// producer decides whether GeneratedAt and the range bounds are UTC or local.
    /// </summary>
    public int ExecutionTimeMs { get; set; }
    public DateTime DataRangeFrom { get; set; }
    public DateTime DataRangeTo { get; set; }
}

public class TopProductItem
{
    public Guid ProductId { get; set; }
    public string Name { get; set; } = string.Empty;
    public decimal TotalSold { get; set; }
    public decimal Quantity { get; set; }
}

public class SaleSummaryItem
{
    public Guid SaleId { get; set; }
    public string InvoiceNumber { get; set; } = string.Empty;
    public string ClientName { get; set; } = string.Empty;
    public DateTime InvoiceDt { get; set; }
    public decimal Total { get; set; }
}

public class AuditTrailItem
{
    public Guid AuditId { get; set; }
    public string Action { get; set; } = string.Empty;
    public string EntityType { get; set; } = string.Empty;
    public Guid EntityId { get; set; }
    /// <summary>
    /// UserId is nullable, so an audit entry may have no user while UserName still defaults to an
    /// empty string.
    /// </summary>
    public Guid? UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public DateTime Timestamp { get; set; }
}
