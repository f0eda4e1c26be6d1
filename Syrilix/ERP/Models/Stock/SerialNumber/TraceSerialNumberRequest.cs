/*
 * Looks up a serial by its number string rather than by identifier.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class TraceSerialNumberRequest
{
    public string Number { get; set; } = string.Empty;
}
