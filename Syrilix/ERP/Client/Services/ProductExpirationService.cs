/*
 * Client for product expiration records on the productexpirations routes. Search goes through
 * QueryAsync, create is a POST and update a PUT to the same collection route, and delete is by
 * product and lot. Save and update share one request type and put no id in the path, so for
 * updates the body alone identifies the record.
 */
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{

public class ProductExpirationService : BaseApiService, IProductExpirationService
{
    public ProductExpirationService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<ExpirationSummaryDto>>> SearchExpirationsAsync(SearchExpirationRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<ExpirationSummaryDto>>("productexpirations/search", request, ct);
    }

    public async Task<ServiceResponse<object>> SaveAsync(SaveExpirationRequest request, CancellationToken ct = default)
    {
        return await PostAsync<object>("productexpirations", request, ct);
    }

    public async Task<ServiceResponse<object>> UpdateAsync(SaveExpirationRequest request, CancellationToken ct = default)
    {
        return await PutAsync<object>("productexpirations", request, ct);
    }

    public async Task<ServiceResponse<object>> DeleteAsync(Guid productId, string lot, CancellationToken ct = default)
    {
        // This call resolves to the inherited generic DeleteAsync<object>. The lot is escaped, so
        // a value like A/1 becomes A%2F1 and does not split the path.
        return await DeleteAsync<object>($"productexpirations/{productId}/{Uri.EscapeDataString(lot)}", ct);
    }
}
}
