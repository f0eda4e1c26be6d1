namespace Syrilix.ERP.Models.Admin.Product;

using Syrilix.Shared.Models;

/// <summary>
/// Pairs a page of stock valuation rows with a summary of totals.
/// </summary>
public class StockValuationReportResponse
{
    /// <summary>
    /// Defaults to an empty page with index 1 and size 50 rather than null.
    /// </summary>
    public PagedResult<StockValuationItemDto> Items { get; init; } = new()
    {
        Items = [],
        TotalCount = 0,
        PageIndex = 1,
        PageSize = 50
    };

    public StockValuationSummaryDto Summary { get; init; } = new();
}
