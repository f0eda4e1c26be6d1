/*
 * Four customer debt filters; All is zero, so it is the enum's default value.
 */
namespace Syrilix.ERP.Models.Admin.Client
{
    public enum CustomerDebtFilter
    {
        All = 0,
        WithDebt = 1,
        UpToDate = 2,
        WithCreditBalance = 3,
    }
}
