/*
 * Carries a stock transfer between two warehouses, with its row version and product lines.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseTransfer;

public class SaveTransferRequest
{
    public Guid? TransferId { get; set; }
    public Guid FromWarehouseId { get; set; }
    public Guid ToWarehouseId { get; set; }
    public DateTime TransferDate { get; set; }
    public string TransferNumber { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public string StatusCode { get; set; } = string.Empty; // Solo para Complete
    public uint RowVersion { get; set; }
    public List<TransferItem> Items { get; set; } = new();
}

public class TransferItem
{
    public Guid ProductId { get; set; }
    public decimal Quantity { get; set; }
    /// <summary>
    /// Nullable, so a line may carry no received quantity, while Quantity always has a value that
    /// is zero by default.
    /// </summary>
    public decimal? ReceivedQuantity { get; set; } // Solo para Complete
    public string Lot { get; set; }
    /// <summary>
    /// Lot has no default and stays null when not given, and so does ExpirationDate.
    /// </summary>
    public DateTime? ExpirationDate { get; set; }
    public int Seq { get; set; }
}
