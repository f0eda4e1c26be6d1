/*
 * A list of products, each with the quantity sold and the total amount it brought in.
 */
namespace Syrilix.ERP.Models.Sale;

public class GetTopProductsResponse
{
    public List<Item> Items { get; set; } = new();

    public class Item
    {
        public Guid ProductId { get; set; }
        public string ProductName { get; set; } = string.Empty;
        
        /// <summary>
        /// A decimal, so fractional quantities can be reported.
        /// </summary>
        public decimal QuantitySold { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
