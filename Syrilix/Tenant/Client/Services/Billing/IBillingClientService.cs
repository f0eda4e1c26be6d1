/*
 * Defines client calls for billing: per-app subscription status and expiration evaluation,
 * creating a subscription checkout, and reading and saving the payment gateway configuration. The
 * status calls take an optional tenantId.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Billing;

namespace Syrilix.Tenant.Client.Services.Billing;

public interface IBillingClientService
{
    Task<ServiceResponse<TenantSubscriptionStatusDto>> GetSubscriptionStatusAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default);
    Task<ServiceResponse<CheckoutResponse>> CreateSubscriptionCheckoutAsync(CreateSubscriptionCheckoutRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetGatewayConfigResponse>> GetGatewayConfigAsync(CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SaveGatewayConfigAsync(SaveGatewayConfigRequest request, CancellationToken ct = default);
    /// <summary>
    /// Returns the same status DTO as GetSubscriptionStatusAsync, with the same optional tenantId.
    /// </summary>
    Task<ServiceResponse<TenantSubscriptionStatusDto>> EvaluateSubscriptionExpirationAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default);
}
