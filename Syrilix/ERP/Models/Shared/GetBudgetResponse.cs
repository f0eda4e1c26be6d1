/*
 * The budget reply reuses every invoice response field without adding any.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetBudgetResponse : GetInvoiceResponse
{
}
