/*
 * Carries a category's identifier and name; the name defaults to empty.
 */
namespace Syrilix.ERP.Models.Admin.Category;

public class GetCategoryResponse
{
    public Guid CategoryId { get; set; }
    public string Name { get; set; } = string.Empty;
}
