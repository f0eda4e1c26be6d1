/*
 * Identifies a single serial number to fetch by its id.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class GetSerialNumberRequest
{
    public Guid SerialNumberId { get; set; }
}
