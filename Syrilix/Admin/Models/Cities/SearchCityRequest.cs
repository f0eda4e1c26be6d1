using Syrilix.Shared.Models;

namespace Syrilix.Admin.Models.Cities
{
    /// <summary>
    /// City search filter payload.
    /// </summary>
    public class SearchCityRequest : PagedRequest
    {
        /// <summary>
        /// City name filter.
        /// </summary>
        public string? Name { get; init; }

        /// <summary>
        /// State identifier filter.
        /// </summary>
        public Guid? StateId { get; init; }

        /// <summary>
        /// Active state filter.
        /// </summary>
        public bool? Active { get; init; }
    }
}
