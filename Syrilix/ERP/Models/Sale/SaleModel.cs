/*
 * A sale's subtotal, total, net amount and overall tax, plus two separate tax totals, one for each
 * of two rates.
 */
namespace Syrilix.ERP.Models.Sale;

public class SaleModel
{
    public decimal SubTotal { get; set; }
    public decimal Total { get; set; }
    public decimal TotalTax105 { get; set; }
    public decimal TotalTax21 { get; set; }
    public decimal TaxAmount { get; set; }
    public decimal NetAmount { get; set; }
}
