using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company search filters model.
    /// </summary>
    public class SearchCompanyRequest : PagedRequest
    {
        /// <summary>
        /// Free text filter.
        /// </summary>
        public string? SearchText { get; init; }

        /// <summary>
        /// Company name partial match.
        /// </summary>
        public string? Name { get; init; }

        /// <summary>
        /// CUIT partial match.
        /// </summary>
        public string? CUIT { get; init; }

        /// <summary>
        /// City identifier filter.
        /// </summary>
        public Guid? CityId { get; init; }

        /// <summary>
        /// State identifier filter.
        /// </summary>
        public Guid? StateId { get; init; }

        /// <summary>
        /// Active status filter.
        /// </summary>
        public bool? Active { get; init; }
    }
}
