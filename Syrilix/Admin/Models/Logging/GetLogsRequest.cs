namespace Syrilix.Admin.Models.Logging;

/// <summary>
/// Filters and page of a log query.
/// </summary>
public class GetLogsRequest
{
    /// <summary>
    /// Page defaults to 1 and PageSize to 50 when left unset. The nullable filters are sent only
    /// when set.
    /// </summary>
    public int Page { get; set; } = 1;
    public int PageSize { get; set; } = 50;
    public string? Level { get; set; }
    public string? Category { get; set; }
    public string? UserId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public string? Search { get; set; }
}
