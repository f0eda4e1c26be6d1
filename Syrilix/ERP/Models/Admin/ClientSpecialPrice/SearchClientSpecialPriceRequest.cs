/*
 * Paged search for client special prices, filtered by client, product and active flag, plus the
 * summary row returned for each match, which mirrors the single-get response fields.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.ClientSpecialPrice
{
    public class SearchClientSpecialPriceRequest : PagedRequest
    {
        public Guid? ClientId { get; set; }
        public Guid? ProductId { get; set; }
        public bool? Active { get; set; }
    }

    public class ClientSpecialPriceSummaryDto
    {
        public Guid Id { get; set; }
        public Guid ClientId { get; set; }
        public string? ClientName { get; set; }
        public Guid ProductId { get; set; }
        public string? ProductName { get; set; }
        public decimal Price { get; set; }
        public DateTime? ValidUntil { get; set; }
        public bool Active { get; set; }
    }
}
