namespace Syrilix.ERP.Client.Services.Manufacturing;

using Shared.Models;
using Syrilix.ERP.Models.Manufacturing.Bom;

/// <summary>
/// Interface defining the contract for managing Bill of Materials (BOM) headers and components on the client side.
/// </summary>
public interface IBillOfMaterialsService
{
    Task<ServiceResponse<PagedResult<BomListItem>>> SearchBomsAsync(SearchBomRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetBomResponse>> GetBomAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveBomResponse>> CreateAsync(SaveBomRequest request, CancellationToken ct = default);
    /// <summary>
    /// Update takes the BOM id separately from the SaveBomRequest body, which CreateAsync also
    /// uses.
    /// </summary>
    Task<ServiceResponse<SaveBomResponse>> UpdateAsync(Guid id, SaveBomRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// targetQuantity defaults to 1 when no quantity is passed.
    /// </summary>
    Task<ServiceResponse<BomExplosionResponse>> GetBomExplosionAsync(Guid id, decimal targetQuantity = 1m, CancellationToken ct = default);
}
