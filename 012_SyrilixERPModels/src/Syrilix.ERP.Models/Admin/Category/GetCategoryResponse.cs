namespace Syrilix.ERP.Models.Admin.Category;

public class GetCategoryResponse
{
}
