/*
 * Summary totals for purchase trends, covering amounts, document count, tax, growth, debt and
 * payments.
 */
namespace Syrilix.ERP.Models.Analytics;

public class PurchaseTrendsSummary
{
    public decimal TotalPurchases { get; set; }
    public Int32 TotalDocuments { get; set; }
    public decimal AveragePurchase { get; set; }
    /// <summary>
    /// BestDay is text, defaulting to an empty string.
    /// </summary>
    public string BestDay { get; set; } = "";
    public decimal TotalNetAmount { get; set; }
    public decimal TotalTaxAmount { get; set; }
    public decimal GrowthPercentage { get; set; }
    public decimal AccumulatedDebt { get; set; }
    public decimal TotalPayments { get; set; }
}
