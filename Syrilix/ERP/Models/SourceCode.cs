/*
 * Source document numbers start at 2, so 0 and 1 name no member.
 */
namespace Syrilix.ERP.Models
{
    public enum SourceCode
    {
        FacturaElectronica = 2,
        Ticket = 3,
        Presupuesto = 4,
        PendingFiscalization = 5,
        Remito = 6,
        SaleOrder = 7,
        PosOffline = 8
    }
}
