/*
 * Optional filters for a sold-products query: product, a single year or a year range, mark,
 * category, and whether budgets are included.
 */
namespace Syrilix.ERP.Models.Sale;

public class GetSaleProductRequest
{
    public Guid? ProductId { get; set; }
    public int? YearFrom { get; set; }
    public int? YearTo { get; set; }
    public bool IncludeBudget { get; set; }
    public int? Year { get; set; }
    public Guid? MarkId { get; set; }
    public Guid? CategoryId { get; set; }
}
