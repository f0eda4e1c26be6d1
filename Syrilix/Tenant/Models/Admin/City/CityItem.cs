/*
 * Read-only city row whose init-only properties carry the city's own fields plus its state's id
 * and name.
 */
namespace Syrilix.Tenant.Models.Admin.City;

public class CityItem
{
    public Guid CityId { get; init; }
    public string Name { get; init; } = string.Empty;
    public Guid StateId { get; init; }
    public string StateName { get; init; } = string.Empty;
    public bool Active { get; init; }
}
