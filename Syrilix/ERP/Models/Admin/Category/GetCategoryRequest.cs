/*
 * Wraps the single category id used to fetch one category.
 */
namespace Syrilix.ERP.Models.Admin.Category
{
    public class GetCategoryRequest
    {
        public Guid CategoryId { get; set; }
    }
}
