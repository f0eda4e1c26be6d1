/*
 * Asks for one budget by identifier.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetBudgetRequest
{
    public Guid BudgetId { get; set; }
}
