namespace Syrilix.Shared.Models;

/// <summary>Una página de resultados; <see cref="PageIndex"/> empieza en 0.</summary>
public class PagedResult<T>
{
    public List<T> Items { get; set; } = new();

    public int TotalCount { get; set; }

    /// <summary>
    /// 0-based like PagedRequest.PageIndex, so 1-based Page 3 is index 2.
    /// </summary>
    public int PageIndex { get; set; }

    public int PageSize { get; set; }
}
