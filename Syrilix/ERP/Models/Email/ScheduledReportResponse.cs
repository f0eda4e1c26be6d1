/*
 * Output model for a stored scheduled report, repeating the request fields with a non-null
 * identifier and adding run tracking.
 */
namespace Syrilix.ERP.Models.Email;

public class ScheduledReportResponse
{
    public Guid ScheduledReportId { get; set; }

    public string ReportName { get; set; } = "";

    public string ReportType { get; set; } = "";

    public string ExportFormat { get; set; } = "pdf";

    public List<string> Recipients { get; set; } = [];

    public string ScheduleType { get; set; } = "";

    public int? DayOfWeek { get; set; }

    public int? DayOfMonth { get; set; }

    public string? Time { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public Guid? CompanyId { get; set; }

    /// <summary>
    /// Every run-tracking field is nullable, so a schedule that has not run yet can leave them all
    /// empty.
    /// </summary>
    public DateTime? NextRunDate { get; set; }

    public DateTime? LastRunDate { get; set; }

    public string? LastRunStatus { get; set; }

    public string? LastRunError { get; set; }

    public bool Inactive { get; set; } = false;
}
