namespace Syrilix.ERP.Models.Report
{
    /// <summary>
    /// Defines the semantic alignment for an enterprise report column.
    /// </summary>
    public enum EnterpriseReportColumnAlignment
    {
        /// <summary>
        /// Left is zero, so a column with no alignment given is Left.
        /// </summary>
        Left = 0,
        Center = 1,
        Right = 2
    }
}
