/*
 * Identifies the product whose available serial numbers are requested.
 */
namespace Syrilix.ERP.Models.Stock.SerialNumber;

public class GetAvailableSerialsRequest
{
    public Guid ProductId { get; set; }
}
