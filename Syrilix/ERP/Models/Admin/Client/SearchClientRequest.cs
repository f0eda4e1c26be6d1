/*
 * Paged client search in which every filter is nullable, so a caller can leave any of name, tax
 * id, email, location, tax category, price list, state or company unset.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Client
{
    public class SearchClientRequest : PagedRequest
    {
        public string? Name { get; init; }
        public string? CuitOrCuil { get; init; }
        public string? Email { get; init; }
        public Guid? CityId { get; init; }
        public Guid? StateId { get; init; }
        public int? IvaId { get; init; }
        public Guid? PriceListId { get; init; }
        public bool? Active { get; init; }
        public Guid? CompanyId { get; init; }
    }
}
