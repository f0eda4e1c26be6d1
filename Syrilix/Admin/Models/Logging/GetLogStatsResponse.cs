namespace Syrilix.Admin.Models.Logging;

/// <summary>
/// Response model containing aggregate statistics for application logs.
/// </summary>
public class GetLogStatsResponse
{
    /// <summary>
    /// Gets or sets the count of logs recorded in the last 24 hours.
    /// </summary>
    public int LogsLast24Hours { get; set; }

    /// <summary>
    /// Gets or sets the count of error logs in the last 24 hours.
    /// </summary>
    public int ErrorsLast24Hours { get; set; }

    /// <summary>
    /// Gets or sets the count of warning logs in the last 24 hours.
    /// </summary>
    public int WarningsLast24Hours { get; set; }

    /// <summary>
    /// Gets or sets the total count of all logs in the system.
    /// </summary>
    public int TotalLogs { get; set; }
}
