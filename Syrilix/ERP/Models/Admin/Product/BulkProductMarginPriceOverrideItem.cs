/*
 * Holds one grid row's manual override: the product, an optional margin and cost, and the price to
 * use.
 */
using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class BulkProductMarginPriceOverrideItem
{
    public Guid ProductId { get; set; }
    public decimal? MargenGanancia { get; set; }
    public decimal? CostPrice { get; set; }
    public decimal Price { get; set; }
}
