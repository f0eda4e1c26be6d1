/*
 * Sold products, each row with a quantity and its invoice date.
 */
namespace Syrilix.ERP.Models.Sale;

public class GetSaleProductResponse
{
    /// <summary>
    /// Has no initializer, so it stays null until it is assigned.
    /// </summary>
    public List<SaleProduct> SaleProducts { get; set; }

    public class SaleProduct
    {
        public Guid ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public DateTime InvoiceDt { get; set; }
    }
}
