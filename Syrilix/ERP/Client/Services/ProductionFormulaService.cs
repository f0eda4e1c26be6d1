/*
 * Client for production formulas on the productionformula routes: paged search, read by id,
 * create, update and delete. Create posts to the collection route, while update puts to the
 * formula's own id route. Both send SaveProductionFormulaRequest and return
 * SaveProductionFormulaResponse.
 */
using Syrilix.ERP.Models.Production.ProductionFormula;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
public class ProductionFormulaService : BaseApiService, IProductionFormulaService
{
    public ProductionFormulaService(HttpClient httpClient, IAuthStateService authStateService) : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<PagedResult<ProductionFormulaSummaryDto>>> SearchProductionFormulasAsync(SearchProductionFormulaRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<ProductionFormulaSummaryDto>>("productionformula/search", request, ct);
    }

    public async Task<ServiceResponse<GetProductionFormulaResponse>> GetProductionFormulaAsync(Guid id, CancellationToken ct = default)
    {
        return await GetAsync<GetProductionFormulaResponse>($"productionformula/{id}", ct);
    }

    public async Task<ServiceResponse<SaveProductionFormulaResponse>> CreateAsync(SaveProductionFormulaRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveProductionFormulaResponse>("productionformula", request, ct);
    }

    public async Task<ServiceResponse<SaveProductionFormulaResponse>> UpdateAsync(Guid id, SaveProductionFormulaRequest request, CancellationToken ct = default)
    {
        return await PutAsync<SaveProductionFormulaResponse>($"productionformula/{id}", request, ct);
    }

    public async Task<ServiceResponse<object>> DeleteAsync(Guid id, CancellationToken ct = default)
    {
        // The explicit type argument makes this call resolve to the inherited generic
        // DeleteAsync<object> rather than this non-generic method, so it does not call itself.
        return await DeleteAsync<object>($"productionformula/{id}", ct);
    }
}
}
