namespace Syrilix.ERP.Models.Analytics;

/// <summary>
/// The counts are recomputed from Products on each read. DiscrepancyCount skips products whose
/// CurrentPrice is zero or negative and uses an absolute 0.01 tolerance. With a current price of
/// 10, an average of 10.005 or 10.01 is not counted; 10.02 is.
/// </summary>
public class GetProductPriceAuditResponse
{
    /// <summary>
    /// Total number of products sold in period.
    /// </summary>
    public int TotalProductsCount => Products.Count;

    /// <summary>
    /// Total units sold in period across all products.
    /// </summary>
    public decimal TotalUnitsSold => Products.Sum(p => p.QuantitySold);

    /// <summary>
    /// Total count of products where the average sale price discrepancy is significant (> 0.01).
    /// </summary>
    public int DiscrepancyCount => Products.Count(p => p.CurrentPrice > 0 && Math.Abs(p.AverageSalePrice - p.CurrentPrice) > 0.01m);

    /// <summary>
    /// Starts as an empty list. The computed counts above follow any later changes to it.
    /// </summary>
    public List<ProductPriceAuditItem> Products { get; init; } = new();

    public class ProductPriceAuditItem
    {
        public Guid ProductId { get; init; }

        /// <summary>
        /// Product internal code.
        /// </summary>
        public string? ProductCode { get; init; }

        /// <summary>
        /// Product name description.
        /// </summary>
        public string? ProductName { get; init; }

        /// <summary>
        /// Product barcode.
        /// </summary>
        public string Barcode { get; set; } = String.Empty;

        /// <summary>
        /// Quantity sold within the period.
        /// </summary>
        public decimal QuantitySold { get; init; }

        /// <summary>
        /// Simple arithmetic average of unit selling prices at which the product was sold.
        /// </summary>
        public decimal AverageSalePrice { get; init; }

        /// <summary>
        /// Current catalog selling price of the product.
        /// </summary>
        public decimal CurrentPrice { get; init; }
    }
}
