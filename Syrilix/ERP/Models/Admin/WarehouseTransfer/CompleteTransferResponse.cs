/*
 * Reports the transfer's resulting status code and approval date after completion.
 */
namespace Syrilix.ERP.Models.Admin.WarehouseTransfer;

public class CompleteTransferResponse
{
    public string StatusCode { get; set; } = string.Empty;
    public DateTime ApprovedDate { get; set; }
}
