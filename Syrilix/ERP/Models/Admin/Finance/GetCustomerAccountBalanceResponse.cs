/*
 * Carries one client's identifier, display name and total account balance as a single result row.
 */
namespace Syrilix.ERP.Models.Admin.Finance;

public class GetCustomerAccountBalanceResponse
{
    public Guid ClientId { get; set; }
    public string ClientName { get; set; } = string.Empty;
    public decimal TotalBalance { get; set; }
}
