/*
 * Reply to a sale save: identifier, row version, and nullable invoice number, CAE, QR code and
 * expiration strings that may be absent.
 */
namespace Syrilix.ERP.Models.Shared;

public class SaveSaleResponse
{
    public Guid EntityId { get; set; }
    public uint RowVersion { get; set; }
    public string? InvoiceNumber { get; set; }

    public string? CAE { get; set; }
    public string? QrCodeAfip { get; set; }
    public string? ExpirationDate { get; set; }
}
