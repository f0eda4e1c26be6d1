/*
 * Names a serial, an optional new status code and an optional sale.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class UpdateSerialNumberStatusRequest
{
    public Guid SerialNumberId { get; set; }
    public string? NewStatusCode { get; set; }
    public Guid? SaleId { get; set; }
}
