/*
 * Carries a category id for deletion and returns the entity id with a row version.
 */
namespace Syrilix.ERP.Models.Admin.Category
{
    public class DeleteCategoryRequest
    {
        public Guid CategoryId { get; set; }
    }
    public class DeleteCategoryResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
