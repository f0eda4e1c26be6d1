namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// Stored KPIs. Nothing here ties them to the response Items. For example, TotalEvaluatedSkus is
/// set separately from Items.Count, and ClassARevenueSharePercent is not computed from the items.
/// </summary>
public class InventoryProjectionSummaryDto
{
    /// <summary>
    /// Total number of evaluated product SKUs.
    /// </summary>
    public Int32 TotalEvaluatedSkus { get; set; }

    /// <summary>
    /// Count of products at high risk of stockout (behind, at, or nearing reorder point).
    /// </summary>
    public Int32 CriticalStockoutRiskCount { get; set; }

    /// <summary>
    /// Count of stagnant SKUs (zero sales in the period).
    /// </summary>
    public Int32 DeadStockSkuCount { get; set; }

    /// <summary>
    /// Total capital cost locked in stagnant stock.
    /// </summary>
    public decimal DeadStockCostValuation { get; set; }

    /// <summary>
    /// Estimated cash requirement to replenish reorder shortages.
    /// </summary>
    public decimal TotalReorderBudgetCost { get; set; }

    /// <summary>
    /// Percentage of total sales revenue contributed by Class A SKUs.
    /// </summary>
    public decimal ClassARevenueSharePercent { get; set; }
}

/// <summary>
/// StartDate, EndDate and PeriodDays describe the historical velocity window, not the projection
/// horizon. PeriodDays is stored separately rather than derived from the two dates.
/// </summary>
public class InventoryProjectionResponse
{
    /// <summary>
    /// Historical sales velocity window start date.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Historical sales velocity window end date.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Length of the historical window in days.
    /// </summary>
    public Int32 PeriodDays { get; set; }

    /// <summary>
    /// Global stock velocity KPIs and caption metrics.
    /// </summary>
    public InventoryProjectionSummaryDto Summary { get; set; } = new();

    /// <summary>
    /// Per-SKU stock projection analytics.
    /// </summary>
    public List<InventoryProjectionItemDto> Items { get; set; } = new();
}
