/*
 * Requests a credit note for a client, with an optional sale or ticket reference, a reason and the
 * lines.
 */
namespace Syrilix.ERP.Models.CreditNote;

public class SaveCreditNoteRequest
{
    public Guid? SaleId { get; set; }
    public Guid? TicketId { get; set; }
    public Guid ClientId { get; set; }
    public string? Reason { get; set; }
    public List<CreditNoteProductModel> CreditNoteProducts { get; set; } = [];
}
