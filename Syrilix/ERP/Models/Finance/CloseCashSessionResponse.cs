/*
 * Result of closing a cash session, pairing each declared amount with its system-calculated one,
 * both overall and per payment channel.
 */
namespace Syrilix.ERP.Models.Finance;

public class CloseCashSessionResponse
{
    public Guid SessionId { get; set; }

    public decimal DeclaredBalance { get; set; }

    public decimal CalculatedBalance { get; set; }

    /// <summary>
    /// Computed on every read and never stored. A positive value means more was declared than
    /// calculated: declared 1,050 against calculated 1,000 gives 50.
    /// </summary>
    public decimal Difference => DeclaredBalance - CalculatedBalance;

    public DateTime CloseDt { get; set; }

    // Desglose Declarado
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

    public bool IsPartial { get; set; }
}
