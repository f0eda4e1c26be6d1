/*
 * Reply to a batch delete with its identifier and row version.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class DeleteBatchResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
