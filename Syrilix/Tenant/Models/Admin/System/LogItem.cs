/*
 * One log entry: Message and Level default to empty strings rather than null, while exception,
 * rendered text, category, user, request path and source may be null.
 */
namespace Syrilix.Tenant.Models.Admin.System;

public class LogItem
{
    public Guid Id { get; set; }
    public DateTime CreatedAt { get; set; }
    public string Message { get; set; } = string.Empty;
    public string Level { get; set; } = string.Empty;
    public string? Exception { get; set; }
    public string? RenderedMessage { get; set; }
    public string? Category { get; set; }
    public string? UserId { get; set; }
    public string? RequestPath { get; set; }
    public string? Source { get; set; }
}
