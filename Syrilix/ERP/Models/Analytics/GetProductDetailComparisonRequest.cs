namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// The offset has no default, so an unset offset means 0 minutes. ProductId is non-nullable and
/// reads Guid.Empty when unset.
/// </summary>
public class GetProductDetailComparisonRequest
{
    /// <summary>
    /// Unique identifier of the selected product.
    /// </summary>
    public Guid ProductId { get; init; }

    /// <summary>
    /// Optional start date filter (UTC).
    /// </summary>
    public DateTime? StartDate { get; init; }

    /// <summary>
    /// Optional end date filter (UTC).
    /// </summary>
    public DateTime? EndDate { get; init; }

    /// <summary>
    /// Timezone offset in minutes for local grouping.
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; init; }
}
