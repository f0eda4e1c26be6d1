/*
 * Result shapes for an aging report: summary totals and counts, plus separate receivable and
 * payable row lists.
 */
namespace Syrilix.ERP.Models.Analytics;

public class AgingSummaryDto
{
    public decimal TotalReceivables { get; set; }
    public decimal TotalPayables { get; set; }
    public decimal NetWorkingCapitalBalance { get; set; }
    public decimal CriticalOver60Receivables { get; set; }
    public decimal CriticalOver60Payables { get; set; }
    public int DebtorsCount { get; set; }
    public int CreditorsCount { get; set; }
}

public class AgingReportResponse
{
    public DateTime? StartDate { get; set; }
    /// <summary>
    /// AsOfDate is non-nullable, unlike StartDate.
    /// </summary>
    public DateTime AsOfDate { get; set; }
    /// <summary>
    /// Summary and both lists start as empty instances rather than null.
    /// </summary>
    public AgingSummaryDto Summary { get; set; } = new();
    public List<AgingBucketRowDto> Receivables { get; set; } = new();
    public List<AgingBucketRowDto> Payables { get; set; } = new();
}
