/*
 * One lot's expiry for a product: the date, the quantity, the days left and the expired or
 * expiring-soon flags, all supplied by whoever builds the row rather than computed here.
 */
namespace Syrilix.ERP.Models.Admin.ProductExpiration;
public class ExpirationSummaryDto
{
    public Guid ProductId { get; set; }
    public int ProductCode { get; init; }
    public string ProductName { get; set; } = string.Empty;
    public string Lot { get; set; } = string.Empty;
    public DateTime ExpirationDate { get; set; }
    public decimal Quantity { get; set; }
    public int DaysUntilExpiration { get; set; }
    public bool IsExpired { get; set; }
    public bool IsExpiringSoon { get; set; }
    public bool Inactive { get; set; }
}
