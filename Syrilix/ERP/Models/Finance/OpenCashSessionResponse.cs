/*
 * Result of opening a cash session: the new session id, the point of sale, the opening time and
 * balance, and a calculated amount for each of the same payment channels used at close.
 */
namespace Syrilix.ERP.Models.Finance;

public class OpenCashSessionResponse
{
    public Guid SessionId { get; set; }

    public int PosId { get; set; }

    public DateTime OpenDt { get; set; }

    public decimal OpeningBalance { get; set; }

    public decimal CalculatedCash { get; set; }

    public decimal CalculatedMp { get; set; }

    public decimal CalculatedCard { get; set; }

    public decimal CalculatedBank { get; set; }

    public decimal CalculatedCheque { get; set; }

    public decimal CalculatedOtherQr { get; set; }

    public decimal CalculatedOnAccount { get; set; }
}
