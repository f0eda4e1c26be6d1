namespace Syrilix.ERP.Models.Report
{
    /// <summary>
    /// Defines how a value in a reporting cell should be formatted for presentation.
    /// </summary>
    public enum EnterpriseReportColumnFormat
    {
        /// <summary>
        /// Text is zero, so a column with no format given is Text.
        /// </summary>
        Text = 0,
        Currency = 1,
        DecimalNumber = 2,
        WholeNumber = 3,
        Percent = 4,
        Date = 5,
        DateTime = 6
    }
}
