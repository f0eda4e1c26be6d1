/*
 * Adds an optional date range, original-document-type and client-name filters to the inherited
 * paging and search fields.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.CreditNote;

public class SearchCreditNotesRequest : PagedRequest
{
    public DateTime? DtFrom { get; set; }
    public DateTime? DtTo { get; set; }
    public string? OriginalDocumentType { get; set; }
    public string? ClientName { get; set; }
}
