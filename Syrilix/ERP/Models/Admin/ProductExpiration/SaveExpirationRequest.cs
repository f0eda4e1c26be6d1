/*
 * Carries a product lot's expiration date, quantity and inactive flag for saving.
 */
namespace Syrilix.ERP.Models.Admin.ProductExpiration;
public class SaveExpirationRequest
{
    public Guid ProductId { get; set; }
    public string Lot { get; set; } = string.Empty;
    public DateTime ExpirationDate { get; set; }
    public decimal Quantity { get; set; }
    public bool Inactive { get; set; }
}
