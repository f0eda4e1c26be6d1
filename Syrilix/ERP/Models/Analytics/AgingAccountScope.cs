/*
 * Account scopes for aging analytics, with All at zero as the default value.
 */
namespace Syrilix.ERP.Models.Analytics
{
    public enum AgingAccountScope
    {
        All = 0,
        ReceivablesOnly = 1,
        PayablesOnly = 2
    }
}
