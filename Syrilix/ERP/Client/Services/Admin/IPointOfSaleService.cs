/*
 * Declares the client contract for points of sale: an unpaged list of all of them, lookup by
 * hardware id, a single save returning the record's Guid, and delete by Guid reporting a bool.
 */
using Syrilix.Shared.Models;
using Syrilix.Shared.Models.Admin;

namespace Syrilix.ERP.Client.Services.Admin;

public interface  IPointOfSaleServiceClient
{
    Task<ServiceResponse<List<PointOfSaleItem>>> GetPointOfSalesAsync(CancellationToken ct = default);
    Task<ServiceResponse<PointOfSaleItem>> GetPointOfSaleByHardwareIdAsync(string hardwareId, CancellationToken ct = default);
    Task<ServiceResponse<Guid>> SavePointOfSaleAsync(SavePointOfSaleRequest request, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeletePointOfSaleAsync(Guid id, CancellationToken ct = default);
}
