/*
 * One row of a cash closure search. It holds the closure and its session, who closed it and at
 * which point of sale, the declared and calculated totals with a per-channel breakdown, the billed
 * and extracted totals, and notes.
 */
namespace Syrilix.ERP.Models.Finance;

public class SearchCashSessionsResponse
{
    public Guid ClosureId { get; set; }

    public Guid SessionId { get; set; }

    public int PosId { get; set; }

    public string? PosName { get; set; }

    /// <summary>
    /// UserId is a string here, while DraftDocumentResponse uses a Guid for its user id.
    /// </summary>
    public string UserId { get; set; } = string.Empty;

    public string? UserName { get; set; }

    public DateTime CloseDt { get; set; }

    public bool IsPartial { get; set; }

    public decimal DeclaredBalance { get; set; }

    public decimal CalculatedBalance { get; set; }

    /// <summary>
    /// Derived on each read, like the Difference on the close result: declared 800 against
    /// calculated 820 gives -20, a shortfall.
    /// </summary>
    public decimal Difference => DeclaredBalance - CalculatedBalance;

    public decimal DeclaredCash { get; set; }

    public decimal CalculatedCash { get; set; }

    public decimal DeclaredMp { get; set; }

    public decimal CalculatedMp { get; set; }

    public decimal DeclaredCard { get; set; }

    public decimal CalculatedCard { get; set; }

    public decimal DeclaredBank { get; set; }

    public decimal CalculatedBank { get; set; }

    public decimal DeclaredCheque { get; set; }

    public decimal CalculatedCheque { get; set; }

    public decimal DeclaredOtherQr { get; set; }

    public decimal CalculatedOtherQr { get; set; }

    public decimal DeclaredOnAccount { get; set; }

    public decimal CalculatedOnAccount { get; set; }

    public decimal TotalBilled { get; set; }

    public decimal TotalExtracted { get; set; }

    public string? Notes { get; set; }
}
