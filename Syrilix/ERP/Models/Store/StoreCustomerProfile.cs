/*
 * Carries a store customer's identifier, name and email.
 */
namespace Syrilix.ERP.Models.Store;

public class StoreCustomerProfile
{
    public Guid CustomerId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
}
