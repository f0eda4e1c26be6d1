namespace Syrilix.Shared.Models;

/// <summary>Paginado, orden y filtro de texto de una búsqueda.</summary>
public class PagedRequest
{
    public int PageIndex { get; set; }

    public int PageSize { get; set; } = 10;

    public string OrderBy { get; set; } = "Id desc";

    public string? SearchTerm { get; set; }

    public int NormalizedPageIndex => Math.Max(PageIndex, 0);

    /// <summary>
    /// A size of 0 or less becomes 10, and sizes are capped at 1000, e.g. 5000 → 1000. A negative
    /// index becomes 0.
    /// </summary>
    public int NormalizedPageSize => PageSize <= 0 ? 10 : Math.Min(PageSize, 1000);

    /// <summary>Página 1-based de los constructores de consultas del ERP.</summary>
    public int Page
    {
        get => PageIndex + 1;
        // Page 0 or below maps to PageIndex 0.
        set => PageIndex = Math.Max(value - 1, 0);
    }

    /// <summary>
    /// Alias that reads and writes SearchTerm.
    /// </summary>
    public string? Filter
    {
        get => SearchTerm;
        set => SearchTerm = value;
    }

    public bool? OrderDescending { get; set; }

    public DateTime? BeginDate { get; set; }

    public DateTime? EndDate { get; set; }
}
