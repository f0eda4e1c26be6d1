/*
 * Declares the client contract for promotions: paged search, fetch by id, a single save, and
 * delete, each wrapped in a ServiceResponse.
 */
using Syrilix.ERP.Models.Admin.Promotion;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

/// <summary>
/// Servicio cliente para la gestión de Promociones.
/// </summary>
public interface IPromotionService
{
    Task<ServiceResponse<PagedResult<PromotionItem>>> SearchPromotionsAsync(SearchPromotionRequest request,
        CancellationToken ct = default);

    Task<ServiceResponse<GetPromotionResponse>> GetAsync(Guid id, CancellationToken ct = default);

    Task<ServiceResponse<SavePromotionResponse>> SaveAsync(SavePromotionRequest request, CancellationToken ct = default);

    /// <summary>
    /// Delete reports its outcome as a bool payload.
    /// </summary>
    Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
}
