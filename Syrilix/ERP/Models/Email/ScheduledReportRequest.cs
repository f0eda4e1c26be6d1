/*
 * Input model for creating or editing a scheduled report email: which report, its export format
 * (pdf unless set), its recipients and its schedule window.
 */
namespace Syrilix.ERP.Models.Email;

public class ScheduledReportRequest
{
    public Guid? ScheduledReportId { get; set; }

    public string ReportName { get; set; } = "";

    public string ReportType { get; set; } = "";

    public string ExportFormat { get; set; } = "pdf";

    public List<string> Recipients { get; set; } = [];

    public string ScheduleType { get; set; } = "";

    /// <summary>
    /// Both day fields are nullable and have no range check here.
    /// </summary>
    public int? DayOfWeek { get; set; }

    public int? DayOfMonth { get; set; }

    /// <summary>
    /// Time is free text, and nothing here checks its format.
    /// </summary>
    public string? Time { get; set; }

    public DateTime? StartDate { get; set; }

    public DateTime? EndDate { get; set; }

    public Guid? CompanyId { get; set; }

    public bool Inactive { get; set; } = false;
}
