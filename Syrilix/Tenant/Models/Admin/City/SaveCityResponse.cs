/*
 * Save result returning the city's entity id and a uint row version.
 */
namespace Syrilix.Tenant.Models.Admin.City;

public class SaveCityResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
}
