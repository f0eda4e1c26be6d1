/*
 * Lookup request that adds an optional StateId to the shared LookupRequest.
 */
using Syrilix.Shared.Models;

namespace Syrilix.Tenant.Models.Admin.City;

public class CityLookupRequest : LookupRequest
{
    public Guid? StateId { get; set; }
}
