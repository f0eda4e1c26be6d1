/*
 * Summary log counts: the overall total, last-24-hour totals for all entries, errors and warnings,
 * and a per-level breakdown held as nested LevelCount pairs.
 */
namespace Syrilix.ERP.Models.Log;

public class GetLogStatsResponse
{
    public int TotalLogs { get; set; }

    public int LogsLast24Hours { get; set; }

    public int ErrorsLast24Hours { get; set; }

    public int WarningsLast24Hours { get; set; }

    public List<LevelCount> LogsByLevel { get; set; } = [];

    public class LevelCount
    {
        public string Level { get; set; } = string.Empty;

        public int Count { get; set; }
    }
}
