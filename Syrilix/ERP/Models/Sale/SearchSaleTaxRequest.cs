/*
 * From and To mark the period covered by a sales tax listing.
 */
namespace Syrilix.ERP.Models.Sale;

public class SearchSaleTaxRequest
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
}
