/*
 * Tracks whether a tenant is being impersonated, including its id, name and optional user and role
 * names, with async start and stop.
 */
namespace Syrilix.Tenant.Client.Services.Security;

public interface IImpersonationService
{
    bool IsImpersonating { get; }
    Guid? ImpersonatedTenantId { get; }
    string? ImpersonatedTenantName { get; }
    string? ImpersonatedUserName { get; }
    string? ImpersonatedRoleName { get; }

    Task StartImpersonationAsync(Guid tenantId, string tenantName, string? userName = null, string? roleName = null);
    Task StopImpersonationAsync();
}
