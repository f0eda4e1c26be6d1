/*
 * Client for the PriceCalculator routes, fetching the effective price of one product for an
 * optional client and quantity, or the prices of several products in one batch.
 */
using Syrilix.ERP.Models.Pricing;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class PriceCalculatorClientService : BaseApiService, IPriceCalculatorClientService
{
    private const string BaseUrl = "PriceCalculator";

    public PriceCalculatorClientService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PriceCalculationResult>> GetEffectivePriceAsync(Guid productId, Guid? clientId, decimal quantity = 1, CancellationToken ct = default)
    {
        // The quantity is written with the invariant culture, so 2.5 stays 2.5 and never becomes
        // 2,5. With client C the path becomes PriceCalculator/{productId}?quantity=2.5&clientId=C,
        // and with no client the clientId part is left off.
        var query = $"?quantity={quantity.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
        if (clientId.HasValue) query += $"&clientId={clientId}";
        return await GetAsync<PriceCalculationResult>($"{BaseUrl}/{productId}{query}", ct);
    }

    public async Task<ServiceResponse<List<PriceCalculationResult>>> GetEffectivePricesAsync(List<Guid> productIds, Guid? clientId, CancellationToken ct = default)
    {
        // The batch request carries only the ids and the client, with no quantity.
        var request = new { ProductIds = productIds, ClientId = clientId };
        return await PostAsync<List<PriceCalculationResult>>(BaseUrl + "/batch", request, ct);
    }
}
}
