namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Apart from the -180 minute offset and the 30-day horizon, every filter starts null. AbcFilter is
/// a free string, not an enum, so its values are not constrained by type.
/// </summary>
public class InventoryProjectionRequest
{
    /// <summary>
    /// Optional start date filter for the sales velocity calculation window. Defaults to 30 days ago if null.
    /// </summary>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Optional end date filter for the sales velocity calculation window. Defaults to today if null.
    /// </summary>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Timezone offset in minutes. Defaults to -180 (Argentina GMT-3).
    /// </summary>
    public Int32 TimezoneOffsetMinutes { get; set; } = -180;

    /// <summary>
    /// The future projection window in days (horizon). Defaults to 30 days.
    /// </summary>
    public Int32 ProjectionHorizonDays { get; set; } = 30;
    public Guid? CompanyId { get; set; }
    public Guid? WarehouseId { get; set; }
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }
    public Guid? ProductId { get; set; }
    /// <summary>
    /// Optional free-text filter; it stays null unless supplied.
    /// </summary>
    public string? SearchTerm { get; set; }

    /// <summary>
    /// ABC Classification filter: "A", "B", "C" or null for all.
    /// </summary>
    public string? AbcFilter { get; set; }
}
