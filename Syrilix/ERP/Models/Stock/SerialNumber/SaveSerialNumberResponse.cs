/*
 * Returns the saved serial number's id and its RowVersion.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class SaveSerialNumberResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
