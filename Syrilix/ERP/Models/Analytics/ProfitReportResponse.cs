/*
 * Profit report result: a summary of revenue, purchases, cost, profit, margin and markup, plus
 * timeline, product, category, brand and point-of-sale breakdown lists.
 */
namespace Syrilix.ERP.Models.Analytics;

public class ProfitSummary
{
    public decimal TotalRevenue { get; set; }
    public decimal TotalNetPurchases { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
    public decimal AverageMarkupPercent { get; set; }
}

public class ProfitReportResponse
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    /// <summary>
    /// Summary and all five lists start as empty instances, so unfilled sections hold zeros or
    /// empty lists rather than null.
    /// </summary>
    public ProfitSummary Summary { get; set; } = new();
    public List<ProfitTimelineData> Timeline { get; set; } = new();
    public List<ProfitProductData> Products { get; set; } = new();
    public List<ProfitCategoryData> Categories { get; set; } = new();
    public List<ProfitBrandData> Brands { get; set; } = new();
    public List<ProfitPosData> PointsOfSale { get; set; } = new();
}
