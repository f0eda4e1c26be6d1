/*
 * Request naming, by Guid, the single city to delete.
 */
namespace Syrilix.Tenant.Models.Admin.City;

public class DeleteCityRequest
{
    public Guid CityId { get; set; }
}
