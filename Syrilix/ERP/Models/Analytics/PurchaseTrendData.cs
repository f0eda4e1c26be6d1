/*
 * Holds the purchase totals for one period: the total, the document count, the average, and the
 * net and tax amounts, with two period strings.
 */
namespace Syrilix.ERP.Models.Analytics;

public class PurchaseTrendData
{
    public string Period { get; set; } = "";
    public decimal TotalPurchases { get; set; }
    public int TotalDocuments { get; set; }
    public decimal AveragePurchase { get; set; }
    public decimal NetAmount { get; set; }
    public decimal TaxAmount { get; set; }
    public string PeriodLabel { get; set; } = "";
}
