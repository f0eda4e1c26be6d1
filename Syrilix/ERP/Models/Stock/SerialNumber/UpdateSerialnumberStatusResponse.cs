/*
 * Reply to a status update with the entity identifier and row version.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class UpdateSerialNumberStatusResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
