/*
 * From and To mark the period covered by the summarized sales tax report.
 */
namespace Syrilix.ERP.Models.Sale;

public class SearchSummarySaleTaxRequest
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
}
