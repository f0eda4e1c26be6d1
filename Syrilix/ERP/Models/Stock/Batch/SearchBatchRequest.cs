/*
 * Paged batch filters by number, product, two date ranges and expiry state; each nullable filter
 * stays unset when null, and IncludeBarcode defaults to false.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Stock.Batch;

public class SearchBatchRequest : PagedRequest
{
    public string? BatchNumber { get; init; }

    public Guid? ProductId { get; init; }

    public string? ProductSearchTerm { get; init; }
    public bool IncludeBarcode { get; init; }

    public DateTime? FromDate { get; init; }

    public DateTime? ToDate { get; init; }

    public DateTime? ExpirationFromDate { get; init; }

    public DateTime? ExpirationToDate { get; init; }

    public bool? Expired { get; init; }
}
