/*
 * Ticket reply: every invoice field plus an optional sale identifier.
 */
namespace Syrilix.ERP.Models.Shared;

public class GetTicketResponse : GetInvoiceResponse
{
    public Guid? SaleId { get; set; }
}
