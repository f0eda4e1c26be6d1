namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// TotalChanges and TotalCount are separate stored counts. The member comments distinguish all
/// changes in the period from those matching the filters. Summary figures are not derived from
/// Items.
/// </summary>
public class GetPriceHistoryReportResponse
{
    /// <summary>
    /// Total number of price changes recorded in the selected period.
    /// </summary>
    public int TotalChanges { get; set; }

    /// <summary>
    /// Total number of price changes recorded that fulfill filter criteria.
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Average percentage increase (or decrease) across selected changes.
    /// </summary>
    public decimal AverageIncreasePercent { get; set; }

    /// <summary>
    /// Net average variation percentage across selected changes (including price decreases).
    /// </summary>
    public decimal NetAverageVariationPercent { get; set; }

    /// <summary>
    /// Number of price changes that resulted in a price increase.
    /// </summary>
    public int IncreasesCount { get; set; }

    /// <summary>
    /// Number of price changes that resulted in a price decrease.
    /// </summary>
    public int DecreasesCount { get; set; }

    /// <summary>
    /// Maximum percentage increase in the selected period.
    /// </summary>
    public decimal MaxIncreasePercent { get; set; }

    /// <summary>
    /// Name of the product with the maximum percentage increase.
    /// </summary>
    public string MaxIncreaseProduct { get; set; } = string.Empty;

    /// <summary>
    /// The list is set at init and starts empty, so it is never null unless a caller passes null.
    /// The list itself can still be modified after construction.
    /// </summary>
    public List<PriceHistoryReportItem> Items { get; init; } = new();

    /// <summary>
    /// One recorded price change. Every member is init-only, so a row cannot be altered once
    /// created. VariationPercent is stored rather than computed from OldPrice and NewPrice.
    /// </summary>
    public class PriceHistoryReportItem
    {
        public Guid Id { get; init; }
        public Guid ProductId { get; init; }
        public string? ProductCode { get; init; }
        public string? ProductName { get; init; }
        public string? CategoryName { get; init; }
        public string? MarkName { get; init; }

        /// <summary>
        /// Product price before the change.
        /// </summary>
        public decimal OldPrice { get; init; }

        /// <summary>
        /// Product price after the change.
        /// </summary>
        public decimal NewPrice { get; init; }

        /// <summary>
        /// Calculated percentage variation.
        /// </summary>
        public decimal VariationPercent { get; init; }

        /// <summary>
        /// Date when the price was changed.
        /// </summary>
        public DateTime UpdateDt { get; init; }

        /// <summary>
        /// User who performed the price change.
        /// </summary>
        public string? UserName { get; init; }
    }
}
