/*
 * Log counts for the last 24 hours by level, plus TotalLogs held as a long.
 */
namespace Syrilix.Tenant.Models.Admin.System;

public class LogStatsResponse
{
    public int LogsLast24Hours { get; set; }
    public int ErrorsLast24Hours { get; set; }
    public int WarningsLast24Hours { get; set; }
    public long TotalLogs { get; set; }
}
