/*
 * Wraps the server's billing endpoints as typed async calls. Each method builds a route under the
 * billing prefix and hands it to the GET or POST helpers inherited from BaseApiService, which wrap
 * the outcome in a ServiceResponse. The subscription status and expiration calls share one
 * optional tenant filter, which is appended as a query string only for a non-empty id. Gateway
 * configuration is read and saved on the same route, by GET and by POST.
 */
using Syrilix.Shared.Models;
using Syrilix.Tenant.Models.Billing;
using System.Net.Http;

namespace Syrilix.Tenant.Client.Services.Billing;

public class BillingClientService : BaseApiService, IBillingClientService
{
    private const string ApiBase = "billing";

    public BillingClientService(HttpClient httpClient, Security.IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    public async Task<ServiceResponse<TenantSubscriptionStatusDto>> GetSubscriptionStatusAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default)
    {
        string url = $"{ApiBase}/status/{appCode}";
        // A null or Guid.Empty tenant id leaves the route as status/{appCode}; a real id gives
        // status/{appCode}?tenantId={guid}.
        if (tenantId.HasValue && tenantId.Value != Guid.Empty)
        {
            url += $"?tenantId={tenantId.Value}";
        }
        return await GetAsync<TenantSubscriptionStatusDto>(url, ct);
    }

    public async Task<ServiceResponse<CheckoutResponse>> CreateSubscriptionCheckoutAsync(CreateSubscriptionCheckoutRequest request, CancellationToken ct = default)
    {
        return await PostAsync<CheckoutResponse>($"{ApiBase}/checkout", request, ct);
    }

    public async Task<ServiceResponse<GetGatewayConfigResponse>> GetGatewayConfigAsync(CancellationToken ct = default)
    {
        return await GetAsync<GetGatewayConfigResponse>($"{ApiBase}/gateway-config", ct);
    }

    public async Task<ServiceResponse<Guid>> SaveGatewayConfigAsync(SaveGatewayConfigRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>($"{ApiBase}/gateway-config", request, ct);
    }

    public async Task<ServiceResponse<TenantSubscriptionStatusDto>> EvaluateSubscriptionExpirationAsync(string appCode, Guid? tenantId = null, CancellationToken ct = default)
    {
        // Builds the route and tenant query the same way as GetSubscriptionStatusAsync, but sends
        // it as a POST and returns the status the server reports afterwards.
        string url = $"{ApiBase}/evaluate-expiration/{appCode}";
        if (tenantId.HasValue && tenantId.Value != Guid.Empty)
        {
            url += $"?tenantId={tenantId.Value}";
        }
        // AppCode is passed in the route; no body needed for evaluation
        return await PostAsync<TenantSubscriptionStatusDto>(url, new { }, ct);
    }
}
