/*
 * Paged company search by name, CUIT, city, state and active flag, each optional.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Company
{
    public class SearchCompanyRequest : PagedRequest
    {
        public string? Name { get; init; }
        public string? CUIT { get; init; }
        public Guid? CityId { get; init; }
        public Guid? StateId { get; init; }
        public bool? Active { get; init; }
    }
}
