/*
 * Request naming, by Guid, the single city to fetch.
 */
namespace Syrilix.Tenant.Models.Admin.City;

public class GetCityRequest
{
    public Guid CityId { get; set; }
}
