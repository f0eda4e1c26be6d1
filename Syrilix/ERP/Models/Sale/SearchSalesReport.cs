/*
 * Paged filter for the sales report: client, document number and type, date range, fiscal and
 * credit note states, company, and a flag to export everything.
 */
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Sale;

public class SearchSalesReport : PagedRequest
{
    public string? ClientName { get; init; }
    public string? DocNumber { get; init; }
    public int? DocType { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
    public string? FiscalStatus { get; init; }
    public string? CreditNoteStatus { get; init; }
    public Guid? CompanyId { get; init; }
    public bool ExportAll { get; init; }
    /// <summary>
    /// An offset in minutes that defaults to -180, which is three hours.
    /// </summary>
    public int TimezoneOffsetMinutes { get; init; } = -180;
}
