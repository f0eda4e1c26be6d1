/*
 * Request and response pair for saving a category: the request holds the editable fields, and the
 * response returns the entity id and a row version.
 */
namespace Syrilix.ERP.Models.Admin.Category
{
    public class SaveCategoryRequest
    {
        public Guid? CategoryId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string? Icon { get; set; }
        public string? ImageUrl { get; set; }
        public decimal? DefaultProfitMargin { get; set; }
        public bool Active { get; set; }
    }
    public class SaveCategoryResponse
    {
        public Guid EntityId { get; set; }
        public uint RowVersion { get; set; }
    }
}
