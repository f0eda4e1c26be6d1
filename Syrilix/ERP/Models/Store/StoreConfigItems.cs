/*
 * Defines store configuration items: category and brand (Mark) filters as id-and-name pairs, and
 * FAQ question-and-answer pairs, with strings defaulting to empty.
 */
namespace Syrilix.ERP.Models.Store;

public class StoreCategoryFilter
{
    public Guid CategoryId { get; set; }
    public string Name { get; set; } = string.Empty;
}

public class StoreMarkFilter
{
    public Guid MarkId { get; set; }
    public string Name { get; set; } = string.Empty;
}

public class StoreFaqItem
{
    public string Question { get; set; } = string.Empty;
    public string Answer { get; set; } = string.Empty;
}
