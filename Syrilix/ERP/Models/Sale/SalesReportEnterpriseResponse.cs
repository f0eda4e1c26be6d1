/*
 * Combines one page of sale summaries with summary figures for the whole report.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Sale;

public class SalesReportEnterpriseResponse
{
    /// <summary>
    /// Starts as an empty first page of size 50, so an unset response still has paging values
    /// instead of null.
    /// </summary>
    public PagedResult<SaleSummaryDto> Items { get; init; } = new()
    {
        Items = [],
        TotalCount = 0,
        PageIndex = 1,
        PageSize = 50
    };

    public SalesReportSummaryDto Summary { get; init; } = new();
}

/// <summary>
/// Counts documents by kind and sums gross billed, credit note, net billed, net amount and tax
/// figures, plus an average ticket. Every value is init-only, so it is set once when the object is
/// built.
/// </summary>
public class SalesReportSummaryDto
{
    public int TotalDocuments { get; init; }

    public int PositiveDocumentsCount { get; init; }

    public int InvoicesCount { get; init; }

    public int TicketsCount { get; init; }

    public int CreditNotesCount { get; init; }

    public decimal GrossBilled { get; init; }

    public decimal CreditNotesTotal { get; init; }

    public decimal NetBilled { get; init; }

    public decimal NetAmountTotal { get; init; }

    public decimal TaxTotal { get; init; }

    public decimal AverageTicket { get; init; }
}
