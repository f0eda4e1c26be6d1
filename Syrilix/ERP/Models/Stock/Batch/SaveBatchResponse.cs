/*
 * Reply to a batch save with the entity identifier and row version.
 */
namespace Syrilix.ERP.Models.Stock.Batch;

public class SaveBatchResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
