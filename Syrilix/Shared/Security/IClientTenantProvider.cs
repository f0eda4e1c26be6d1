/*
 * Supplies the current tenant id; the tenant code returns null unless an implementation overrides
 * it.
 */
namespace Syrilix.Shared.Security;

public interface IClientTenantProvider
{
    Guid GetTenantId();
    string? GetTenantCodeOrNull() => null;
}
