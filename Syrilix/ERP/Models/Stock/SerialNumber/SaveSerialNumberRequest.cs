/*
 * Carries a serial number's fields for saving; SerialNumberId is nullable and may be omitted, and
 * every request includes a RowVersion.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class SaveSerialNumberRequest
{
    public Guid? SerialNumberId { get; set; }
    public string Number { get; set; }
    public Guid ProductId { get; set; }
    public Guid? BatchId { get; set; }
    public string StatusCode { get; set; }
    public Guid? WarehouseId { get; set; }
    public bool Active { get; set; }
    public uint RowVersion { get; set; }
}
