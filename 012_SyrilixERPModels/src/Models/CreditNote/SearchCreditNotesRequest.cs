using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.CreditNote;

public class SearchCreditNotesRequest : PagedRequest
{
}
