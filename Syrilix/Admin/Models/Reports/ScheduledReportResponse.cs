namespace Syrilix.Admin.Models.Reports;

/// <summary>
/// Response DTO for a scheduled report.
/// </summary>
public class ScheduledReportResponse : ScheduledReportDto
{
}
