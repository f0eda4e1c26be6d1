/*
 * Paged search filter for cash session closures, adding an optional date range and point of sale
 * to the PagedRequest paging fields.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Finance;

public class SearchCashSessionsRequest : PagedRequest
{
    public DateTime? DateFrom { get; set; }

    public DateTime? DateTo { get; set; }

    public int? PosId { get; set; }
}
