/*
 * Input for closing a cash session: the counted total, a declared amount for each payment channel,
 * optional notes and a partial-close flag.
 */
namespace Syrilix.ERP.Models.Finance;

public class CloseCashSessionRequest
{
    public Guid SessionId { get; set; }

    public decimal DeclaredBalance { get; set; }

    public string? Notes { get; set; }

    /// <summary>
    /// The per-channel figures are separate from DeclaredBalance, and nothing here makes them add
    /// up to it.
    /// </summary>
    public decimal DeclaredCash { get; set; }

    public decimal DeclaredMp { get; set; }

    public decimal DeclaredCard { get; set; }

    public decimal DeclaredBank { get; set; }

    public decimal DeclaredCheque { get; set; }

    public decimal DeclaredOtherQr { get; set; }

    public decimal DeclaredOnAccount { get; set; }

    public bool IsPartial { get; set; }
}
