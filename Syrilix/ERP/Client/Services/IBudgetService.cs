using System.Threading;
using System.Threading.Tasks;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services;

/// <summary>
/// Service interface for budget operations in the Client layer.
/// </summary>
public interface IBudgetService
{
    /// <summary>
    /// Saves a budget (presupuesto) to the server.
    /// </summary>
    /// <param name="request">Budget data to save.</param>
    /// <param name="ct">Cancellation token.</param>
    /// <returns>ServiceResponse with success status.</returns>
    Task<ServiceResponse<SaveSaleResponse>> SaveBudgetAsync(SaveSaleRequest request, CancellationToken ct = default);
}
