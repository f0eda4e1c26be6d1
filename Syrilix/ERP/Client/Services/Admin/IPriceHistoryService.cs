/*
 * Declares a single call that fetches price history for a request, wrapped in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

public interface IPriceHistoryService
{
    Task<ServiceResponse<GetPriceHistoryResponse>> GetPriceHistoryAsync(GetPriceHistoryRequest request, CancellationToken ct = default);
}
