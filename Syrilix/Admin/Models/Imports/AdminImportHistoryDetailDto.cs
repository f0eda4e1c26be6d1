namespace Syrilix.Admin.Models.Imports;

/// <summary>
/// Detail DTO of an import history record including failed row details.
/// </summary>
public sealed class AdminImportHistoryDetailDto
{
    /// <summary>
    /// Gets or sets the unique identifier of the background job.
    /// </summary>
    public Guid JobId { get; set; }

    /// <summary>
    /// Gets or sets the application code.
    /// </summary>
    public string AppCode { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the name of the uploaded file.
    /// </summary>
    public string FileName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the technical entity name.
    /// </summary>
    public string EntityName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the friendly entity name.
    /// </summary>
    public string FriendlyName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the processing status.
    /// </summary>
    public string Status { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the timestamp of the import attempt (UTC).
    /// </summary>
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the total number of rows in the file.
    /// </summary>
    public int TotalRows { get; set; }

    /// <summary>
    /// Gets or sets the number of rows processed.
    /// </summary>
    public int ProcessedRows { get; set; }

    /// <summary>
    /// Gets or sets the number of successfully imported rows.
    /// </summary>
    public int SuccessfullyImported { get; set; }

    /// <summary>
    /// Gets or sets the number of failed rows.
    /// </summary>
    public int FailedRowsCount { get; set; }

    /// <summary>
    /// Gets or sets the JSON-formatted list of fatal errors.
    /// </summary>
    public string? ErrorsJson { get; set; }

    /// <summary>
    /// Gets or sets the user who initiated the import.
    /// </summary>
    public Guid CreatedByUserId { get; set; }
}
