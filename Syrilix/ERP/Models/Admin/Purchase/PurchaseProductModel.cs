/*
 * Describes one product line of a purchase: the product's identity, name and code, a sequence
 * number, and decimal quantity, unit and cost prices, IVA, net and subtotal amounts. It also holds
 * an optional batch number and expiration date.
 */
namespace Syrilix.ERP.Models.Admin.Purchase;

public class PurchaseProductModel
{
    public Guid ProductId { get; set; }
    public string? ProductName { get; set; }
    public string? ProductCode { get; set; }
    public int Seq { get; set; }
    public decimal Quantity { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal CostPrice { get; set; }
    public decimal Iva { get; set; }
    public decimal NetAmount { get; set; }
    public decimal SubTotal { get; set; }
    public string? BatchNumber { get; set; }
    public DateTime? ExpirationDate { get; set; }
}
