/*
 * Defines five profit report rows that share the same revenue, cost, profit and
 * gross-margin-percent fields and differ only in their key: a period label, a product, a category,
 * a brand (Mark) or a point of sale. The category, brand and point-of-sale keys are nullable.
 * Every amount is stored as given, and nothing here derives profit or margin from revenue and
 * cost.
 */
namespace Syrilix.ERP.Models.Analytics;

public class ProfitTimelineData
{
    public string Period { get; set; } = string.Empty;
    public decimal TotalRevenue { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
}

public class ProfitProductData
{
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public decimal TotalRevenue { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
}

public class ProfitCategoryData
{
    public Guid? CategoryId { get; set; }
    public string CategoryName { get; set; } = string.Empty;
    public decimal TotalRevenue { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
}

public class ProfitBrandData
{
    public Guid? MarkId { get; set; }
    public string MarkName { get; set; } = string.Empty;
    public decimal TotalRevenue { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
}

public class ProfitPosData
{
    /// <summary>
    /// Unlike the Guid keys of the other rows, the point of sale is identified by a nullable int.
    /// </summary>
    public int? PosId { get; set; }
    public string PosName { get; set; } = string.Empty;
    public decimal TotalRevenue { get; set; }
    public decimal TotalCost { get; set; }
    public decimal TotalProfit { get; set; }
    public decimal GrossMarginPercent { get; set; }
}
