/*
 * Declares the response type for saving a credit note; it has no members.
 */
namespace Syrilix.ERP.Models.CreditNote;

public class SaveCreditNoteResponse
{
}
