/*
 * Line-level sale records for a price audit, each with its document, client, quantity, list and
 * sale prices, and discount and surcharge percentages.
 */
namespace Syrilix.ERP.Models.Analytics;

public class GetProductPriceAuditDetailResponse
{
    public List<PriceAuditDetailItem> Sales { get; init; } = new();

    public class PriceAuditDetailItem
    {
        public Guid SaleProductId { get; init; }
        public Guid DocumentId { get; init; }
        public Int32 SourceType { get; init; }
        public DateTime InvoiceDt { get; init; }
        public string? DocumentNumber { get; init; }
        public string? ClientName { get; init; }
        public decimal Quantity { get; init; }
        public decimal ListPrice { get; init; }
        public decimal SalePrice { get; init; }
        public decimal DiscountPercent { get; init; }
        public decimal SurchargePercent { get; init; }
        /// <summary>
        /// IsBelowListPrice and IsAboveListPrice are plain init values, set apart from ListPrice
        /// and SalePrice; this type does not derive them.
        /// </summary>
        public bool IsBelowListPrice { get; init; }
        public bool IsAboveListPrice { get; init; }
    }
}
