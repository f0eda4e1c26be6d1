/*
 * One transfer row for listings, with both warehouse names beside their identifiers and a count of
 * items.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseTransfer;

public class TransferSummaryDto
{
    public Guid TransferId { get; init; }
    public string TransferNumber { get; init; } = string.Empty;
    public Guid FromWarehouseId { get; init; }
    public string FromWarehouseName { get; init; } = string.Empty;
    public Guid ToWarehouseId { get; init; }
    public string ToWarehouseName { get; init; } = string.Empty;
    public string StatusCode { get; init; } = string.Empty;
    public DateTime TransferDate { get; init; }
    public int ItemsCount { get; init; }
    public Guid? CreatedByUserId { get; init; }
    /// <summary>
    /// Only CreatedByUserName has a setter, so it can be filled in after construction. It defaults
    /// to empty even when CreatedByUserId is null.
    /// </summary>
    public string CreatedByUserName { get; set; } = string.Empty;
}
