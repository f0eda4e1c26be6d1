namespace Syrilix.ERP.Models.Report
{
    /// <summary>
    /// Standard presets for date range selection in reports and dashboards.
    /// </summary>
    public enum DateRangePreset
    {
        Today = 1,
        ThisWeek = 2,
        ThisMonth = 3,
        LastMonth = 4,
        Last30Days = 5,
        Last2Months = 6,
        Last6Months = 7,
        ThisYear = 8,
        Custom = 9,
        /// <summary>
        /// Values are explicit. Last7Days is 10, after Custom, so numeric order does not follow
        /// period length.
        /// </summary>
        Last7Days = 10
    }
}
