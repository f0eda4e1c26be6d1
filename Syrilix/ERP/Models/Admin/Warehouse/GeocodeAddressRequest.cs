/*
 * Free-text address plus optional city and state identifiers to locate.
 */
namespace Syrilix.ERP.Models.Admin.Warehouse;

public class GeocodeAddressRequest
{
    public string Address { get; set; } = string.Empty;
    public Guid? CityId { get; set; }
    public Guid? StateId { get; set; }
}
