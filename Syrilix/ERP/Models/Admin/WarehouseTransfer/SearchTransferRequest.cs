/*
 * Paged transfer filters. StatusCode and TransferNumber default to empty strings rather than null,
 * while the warehouse and date bounds stay null when unset.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.WarehouseTransfer;

public class SearchTransferRequest : PagedRequest
{
    public Guid? FromWarehouseId { get; init; }
    public Guid? ToWarehouseId { get; init; }
    public string StatusCode { get; init; } = string.Empty;
    public string TransferNumber { get; init; } = string.Empty;
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
}
