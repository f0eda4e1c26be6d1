namespace Syrilix.ERP.Models.Report
{
    /// <summary>
    /// Semantic tones for enterprise KPI cards and report summaries.
    /// </summary>
    public enum EnterpriseKpiTone
    {
        /// <summary>
        /// Neutral is zero, so a tone left unset is Neutral.
        /// </summary>
        Neutral = 0,
        Primary = 1,
        Success = 2,
        Warning = 3,
        Danger = 4
    }
}
