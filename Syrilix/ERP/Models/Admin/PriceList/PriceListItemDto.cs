/*
 * One product's price within a price list, with an optional discount percent and the product's
 * name.
 */
namespace Syrilix.ERP.Models.Admin.PriceList;
public class PriceListItemDto
{
    public Guid Id { get; set; }
    public Guid PriceListId { get; set; }
    public Guid ProductId { get; set; }
    public string ProductName { get; set; }
    public decimal Price { get; set; }
    public decimal? DiscountPercent { get; set; }
}
