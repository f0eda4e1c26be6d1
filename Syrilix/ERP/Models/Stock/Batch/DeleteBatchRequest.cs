/*
 * Identifies the batch to delete by a non-nullable identifier.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class DeleteBatchRequest
{
    public Guid BatchId { get; set; }
}
