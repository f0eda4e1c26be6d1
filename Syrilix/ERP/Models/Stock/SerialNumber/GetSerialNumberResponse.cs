/*
 * Returns one serial number with its product, batch, status, sale and warehouse links, each
 * optional display name next to its id.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class GetSerialNumberResponse
{
    public Guid SerialNumberId { get; set; }
    public string Number { get; set; }
    public Guid ProductId { get; set; }
    public string? ProductName { get; set; }
    public Guid? BatchId { get; set; }
    public string? BatchNumber { get; set; }
    public string StatusCode { get; set; }
    public string? StatusName { get; set; }
    public Guid? SaleId { get; set; }
    public Guid? WarehouseId { get; set; }
    public string? WarehouseName { get; set; }
    public bool Active { get; set; }
    /// <summary>
    /// Same name and type as the RowVersion on SaveSerialNumberRequest.
    /// </summary>
    public uint RowVersion { get; set; }
}
