namespace Syrilix.Admin.Models.Reports;

/// <summary>
/// Data Transfer Object for Scheduled Report entity.
/// </summary>
public class ScheduledReportDto
{
    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the tenant ID.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Gets or sets the application code.
    /// </summary>
    /// <example>ERP</example>
    public string AppCode { get; set; } = "ERP";

    /// <summary>
    /// Gets or sets the report name.
    /// </summary>
    /// <example>Monthly Sales Report</example>
    public string ReportName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the report type.
    /// </summary>
    /// <example>sales-report</example>
    public string ReportType { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the export format (pdf or excel).
    /// </summary>
    /// <example>pdf</example>
    public string ExportFormat { get; set; } = "pdf";

    /// <summary>
    /// Gets or sets the recipients (comma-separated email addresses).
    /// </summary>
    /// <example>manager@company.com,accounting@company.com</example>
    public string? Recipients { get; set; }

    /// <summary>
    /// Gets or sets the schedule type (Daily, Weekly, Monthly).
    /// </summary>
    /// <example>Monthly</example>
    public string? ScheduleType { get; set; }

    /// <summary>
    /// Gets or sets the day of week for weekly schedules (0=Sunday, 6=Saturday).
    /// </summary>
    /// <example>1</example>
    public int? DayOfWeek { get; set; }

    /// <summary>
    /// Gets or sets the day of month for monthly schedules (1-31).
    /// </summary>
    /// <example>1</example>
    public int? DayOfMonth { get; set; }

    /// <summary>
    /// Gets or sets the time to run (HH:mm format).
    /// </summary>
    /// <example>09:00</example>
    public string? Time { get; set; }

    /// <summary>
    /// Gets or sets the start date for the schedule.
    /// </summary>
    /// <example>2024-01-01</example>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date for the schedule.
    /// </summary>
    /// <example>2024-12-31</example>
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Gets or sets the company ID filter.
    /// </summary>
    public Guid? CompanyId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the schedule is inactive.
    /// </summary>
    /// <example>false</example>
    public bool Inactive { get; set; }

    /// <summary>
    /// Gets or sets the next scheduled run date.
    /// </summary>
    /// <example>2024-02-01T09:00:00Z</example>
    public DateTime? NextRunDate { get; set; }

    /// <summary>
    /// Gets or sets the last run date.
    /// </summary>
    /// <example>2024-01-01T09:00:00Z</example>
    public DateTime? LastRunDate { get; set; }

    /// <summary>
    /// Gets or sets the last run status.
    /// </summary>
    /// <example>Completed</example>
    public string? LastRunStatus { get; set; }

    /// <summary>
    /// Gets or sets the last run error message.
    /// </summary>
    public string? LastRunError { get; set; }

    /// <summary>
    /// Gets or sets the creation date.
    /// </summary>
    /// <example>2024-01-01</example>
    public DateTime CreatedAt { get; set; }
}
