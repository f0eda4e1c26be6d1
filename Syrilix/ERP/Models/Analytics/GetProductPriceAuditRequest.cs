namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Mutable request. The offset defaults to -180. A null CompanyId or ProductId leaves that filter
/// unset.
/// </summary>
public class GetProductPriceAuditRequest
{
    /// <summary>
    /// Optional start date filter (UTC).
    /// </summary>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Optional end date filter (UTC).
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Timezone offset in minutes for local grouping.
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;
    public Guid? CompanyId { get; set; }

    /// <summary>
    /// Optional product identifier to filter the audit to a specific product.
    /// </summary>
    public Guid? ProductId { get; set; }
}
