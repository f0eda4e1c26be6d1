/*
 * Flat batch row for search results; the manufacture date always has a value, the expiration date
 * may be absent, and the strings default to empty rather than null.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class BatchSummaryItem
{
    public Guid BatchId { get; init; }

    public string BatchNumber { get; init; } = string.Empty;

    public int ProductCode { get; init; }

    public string ProductName { get; init; } = string.Empty;
    public string Barcode { get; init; } = string.Empty;

    public DateTime ManufactureDate { get; init; }

    public DateTime? ExpirationDate { get; init; }

    public decimal Quantity { get; init; }

    public string Status { get; init; } = string.Empty;
}
