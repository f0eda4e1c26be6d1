/*
 * Per-provider purchase rows with total expenses, purchase count, average purchase and last
 * purchase date, returned as a list.
 */
namespace Syrilix.ERP.Models.Analytics;

public class ProviderPurchasesData
{
    public Guid ProviderId { get; set; }
    /// <summary>
    /// Empty string default keeps ProviderName non-null.
    /// </summary>
    public string ProviderName { get; set; } = "";
    public decimal TotalExpenses { get; set; }
    public Int32 PurchaseCount { get; set; }
    public decimal AveragePurchase { get; set; }
    public DateTime? LastPurchaseDate { get; set; }
}

public class ProviderPurchasesResponse
{
    public List<ProviderPurchasesData> Providers { get; set; } = new();
}
