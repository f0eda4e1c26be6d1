/*
 * Carries a single flag sent with a request to analyze stock levels.
 */
namespace Syrilix.ERP.Models.Notifications;

public class AnalyzeStockLevelsRequest
{
    public bool ForceAnalysis { get; set; }
}
