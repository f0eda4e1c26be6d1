/*
 * Asks for one invoice by identifier.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetInvoiceRequest
{
    public Guid InvoiceId { get; set; }
}
