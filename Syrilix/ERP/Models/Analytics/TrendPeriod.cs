/*
 * Three trend granularities numbered 1 to 3; the default value 0 names none.
 */
namespace Syrilix.ERP.Models.Analytics
{
    public enum TrendPeriod
    {
        Daily = 1,
        Weekly = 2,
        Monthly = 3
    }
}
