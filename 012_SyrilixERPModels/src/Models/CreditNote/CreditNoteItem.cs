namespace Syrilix.ERP.Models.CreditNote;

public class CreditNoteItem
{
}
