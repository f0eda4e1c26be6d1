/*
 * Batch details for editing, with links to a product and an optional production order;
 * ProductionOrderNumber defaults to empty even when ProductionOrderId is null, and the row version
 * is returned for the next save.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class GetBatchResponse
{
    public Guid BatchId { get; set; }
    public string BatchNumber { get; set; } = string.Empty;
    public Guid ProductId { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public DateTime ManufactureDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public decimal Quantity { get; set; }
    public Guid? ProductionOrderId { get; set; }
    public string ProductionOrderNumber { get; set; } = string.Empty;
    public bool Active { get; set; }
    public uint RowVersion { get; set; }
}
