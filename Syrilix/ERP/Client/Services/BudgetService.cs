/*
 * Saves a quotation by posting a sale request to the budgets endpoint; the base class adds the
 * bearer token, serializes JSON and wraps failures in the response.
 */
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services
{
    /// <summary>
    /// Servicio para el envío de cotizaciones al backend.
    /// </summary>
    public class BudgetService(HttpClient httpClient, IAuthStateService authStateService) : BaseApiService(httpClient, authStateService), IBudgetService
    {
        public async Task<ServiceResponse<SaveSaleResponse>> SaveBudgetAsync(SaveSaleRequest request, CancellationToken ct = default)
        {
            // A leading slash or "api/" prefix would be stripped anyway before resolving against
            // the client's base address.
            return await PostAsync<SaveSaleResponse>("budgets", request, ct);
        }
    }
}
