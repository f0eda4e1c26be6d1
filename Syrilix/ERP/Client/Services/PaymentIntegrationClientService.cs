/*
 * Client for the PaymentIntegration routes: it lists integrations as summaries, reads one by id,
 * saves, deletes, and toggles a provider active or inactive. Save returns a Guid from a POST to
 * the collection route, and delete returns a bool.
 */
using Syrilix.ERP.Models.Payment;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class PaymentIntegrationClientService : BaseApiService, IPaymentIntegrationClientService
{
    public PaymentIntegrationClientService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<List<PaymentIntegrationSummaryDto>>> GetIntegrationsAsync(CancellationToken ct = default)
    {
        return await GetAsync<List<PaymentIntegrationSummaryDto>>("PaymentIntegration", ct);
    }

    public async Task<ServiceResponse<GetPaymentIntegrationResponse>> GetIntegrationByIdAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetPaymentIntegrationResponse>($"PaymentIntegration/{id}", ct);
    }

    public async Task<ServiceResponse<Guid>> SaveIntegrationAsync(SavePaymentIntegrationRequest request, CancellationToken ct = default)
    {
        return await PostAsync<Guid>("PaymentIntegration", request, ct);
    }

    public async Task<ServiceResponse<bool>> DeleteIntegrationAsync(Guid id, CancellationToken ct = default)
    {
        return await DeleteAsync<bool>($"PaymentIntegration/{id}", ct);
    }

    public async Task<ServiceResponse<bool>> ToggleIntegrationAsync(string provider, bool inactive, CancellationToken ct = default)
    {
        // The provider name sits in the path and the flag in the query. Interpolating a bool
        // writes True or False, so provider X with inactive true becomes
        // PaymentIntegration/toggle/X?inactive=True, posted with no body.
        return await PostAsync<bool>($"PaymentIntegration/toggle/{provider}?inactive={inactive}", null, ct);
    }
}
}
