/*
 * Carries one central log entry: its level and message, optional exception text, source, category,
 * user id and name, request path and method, and IP address. It also holds the creation time and
 * extra properties kept together in a single string.
 */
namespace Syrilix.ERP.Models.Log;

/// <summary>
/// Row of the central log viewer.
/// </summary>
public class LogItem
{
    public Guid LogId { get; set; }
    public string Level { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string? Exception { get; set; }
    public string? Source { get; set; }
    public string? Category { get; set; }
    public Guid? UserId { get; set; }
    public string? UserName { get; set; }
    public string? RequestPath { get; set; }
    public string? RequestMethod { get; set; }
    public string? IpAddress { get; set; }
    public DateTime CreatedAt { get; set; }
    public string? Properties { get; set; }
}
