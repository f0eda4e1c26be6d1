/*
 * Asks for one batch by identifier.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class GetBatchRequest
{
    public Guid BatchId { get; set; }
}
