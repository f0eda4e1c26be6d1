namespace Syrilix.Tenant.Models.Billing;

/// <summary>
/// Result of a self-service tenant registration.
/// </summary>
public class SelfServiceRegisterTenantResponse
{
}
