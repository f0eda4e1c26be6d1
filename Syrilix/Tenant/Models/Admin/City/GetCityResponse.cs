namespace Syrilix.Tenant.Models.Admin.City;

public class GetCityResponse
{
    public Guid CityId { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Refers to a state by the same id as GetStateResponse.StateId.
    /// </summary>
    public Guid StateId { get; set; }
    public bool Active { get; set; }
}
