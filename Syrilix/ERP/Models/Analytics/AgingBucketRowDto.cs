/*
 * Holds one aging-report row: a name with optional code and document number, balances split into
 * not-due, 1–30, 31–60, 61–90 and over-90-day buckets, then a total, an unpaid-document count and
 * the oldest date.
 */
namespace Syrilix.ERP.Models.Analytics;

public class AgingBucketRowDto
{
    public string Name { get; set; } = string.Empty;
    public string? Code { get; set; }
    public string? DocumentNumber { get; set; }
    public decimal CurrentNotDue { get; set; }
    public decimal Days1To30 { get; set; }
    public decimal Days31To60 { get; set; }
    public decimal Days61To90 { get; set; }
    public decimal DaysOver90 { get; set; }
    public decimal TotalBalance { get; set; }
    public int UnpaidDocumentsCount { get; set; }
    public DateTime? OldestDocumentDate { get; set; }
}
