/*
 * Result of a tenant deletion, carrying only a success flag.
 */
namespace Syrilix.Tenant.Models.Tenant;

public class DeleteTenantResponse
{
    public bool Success { get; set; }
}
