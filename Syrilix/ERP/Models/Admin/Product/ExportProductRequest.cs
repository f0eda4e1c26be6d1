/*
 * Carries a price value and an optional product identifier for a price update.
 */
namespace Syrilix.ERP.Models.Admin.Product;
public class UpdatePriceRequest
{
    public Guid? ProductId { get; set; }
    public decimal Price { get; set; }
}
