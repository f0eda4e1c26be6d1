/*
 * Batch save payload; BatchId and BatchNumber are nullable, while the product, manufacture date,
 * quantity and active flag always carry a value.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class SaveBatchRequest
{
    public Guid? BatchId { get; set; }

    public string? BatchNumber { get; set; }

    public Guid ProductId { get; set; }

    public DateTime ManufactureDate { get; set; }

    public DateTime? ExpirationDate { get; set; }

    public decimal Quantity { get; set; }

    public Guid? ProductionOrderId { get; set; }

    public bool Active { get; set; }

    public uint RowVersion { get; set; }
}
