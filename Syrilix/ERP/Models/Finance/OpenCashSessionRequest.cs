/*
 * Input for opening a cash session at a point of sale with a starting balance.
 */
namespace Syrilix.ERP.Models.Finance;

public class OpenCashSessionRequest
{
    public int PosId { get; set; }

    public string PosName { get; set; } = string.Empty;

    public decimal OpeningBalance { get; set; }
}
