/*
 * Paged category search filters, plus the row shape returned for each category, which adds a
 * product count that the save request lacks.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Category
{
    public class SearchCategoryRequest : PagedRequest
    {
        public string? Name { get; set; }
        /// <summary>
        /// Null leaves the active filter unset.
        /// </summary>
        public bool? Active { get; init; }
    }

    public class CategoryItem
    {
        public Guid CategoryId { get; init; }
        public string Name { get; init; } = string.Empty;
        public string? Icon { get; init; }
        public string? ImageUrl { get; init; }
        public decimal? DefaultProfitMargin { get; init; }
        public int ProductCount { get; init; }
        public bool Active { get; init; }
    }
}
