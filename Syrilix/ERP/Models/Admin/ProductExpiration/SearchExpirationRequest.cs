/*
 * Expiration search filters on the shared paging request: a product, a lot or product search text,
 * an expiry date range, expired and expiring-soon states, a days threshold, and an
 * inactive-inclusion flag that defaults to false.
 */
namespace Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.Shared.Models;

public class SearchExpirationRequest : PagedRequest
{
    public Guid? ProductId { get; set; }
    public string Lot { get; set; }
    public string ProductSearchTerm { get; set; }
    public bool IncludeBarcode { get; set; }
    public DateTime? ExpirationDateFrom { get; set; }
    public DateTime? ExpirationDateTo { get; set; }
    public bool? Expired { get; set; }
    public bool? ExpiringSoon { get; set; }
    public int? DaysUntilExpiration { get; set; }
    public bool IncludeInactive { get; set; } = false;
}
