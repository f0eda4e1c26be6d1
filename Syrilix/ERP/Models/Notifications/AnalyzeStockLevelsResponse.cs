/*
 * Result of a stock-level analysis: a success flag, counts of generated notifications and of
 * critical and warning alerts, an optional message and the analysis date.
 */
using System;

namespace Syrilix.ERP.Models.Notifications;

public class AnalyzeStockLevelsResponse
{
    public bool Success { get; set; }
    public int NotificationsGenerated { get; set; }
    public int CriticalAlerts { get; set; }
    public int WarningAlerts { get; set; }
    public string? Message { get; set; }
    public DateTime AnalysisDate { get; set; }
}
