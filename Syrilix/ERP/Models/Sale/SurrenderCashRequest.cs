/*
 * Requests the cash surrender for one post, optionally including budgets.
 */
namespace Syrilix.ERP.Models.Sale;

public class SurrenderCashRequest
{
    public int Post { get; set; }
    public bool ShowBudget { get; set; }
}
