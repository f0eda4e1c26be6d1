/*
 * Data shapes for one page of application logs: the entries plus the total count and the page
 * number and size. Each entry has a level, a message and an optional exception, source, category,
 * user, request path and method, IP address and extra properties, all as strings, plus its
 * creation time.
 */
namespace Syrilix.Admin.Models.Logging;

/// <summary>
/// One page of application logs.
/// </summary>
public class GetLogsResponse
{
    public List<LogEntryDto> Logs { get; set; } = [];
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
}

/// <summary>
/// One application log entry.
/// </summary>
public class LogEntryDto
{
    public Guid LogId { get; set; }
    public string Level { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string? Exception { get; set; }
    public string? Source { get; set; }
    public string? Category { get; set; }
    public string? UserId { get; set; }
    public string? RequestPath { get; set; }
    public string? RequestMethod { get; set; }
    public string? IpAddress { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? Properties { get; set; }
}
