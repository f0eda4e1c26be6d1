/*
 * Sets the criteria for finding cleanup candidates. Most checks default to on, while
 * OnlyWithPositiveStock defaults to off, the opposite of ExcludeWithPositiveStock.
 */
using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductCleanupFilterRequest
{
    /// <summary>
    /// Read when the object is created, giving one year before that day's date at midnight.
    /// </summary>
    public DateTime CutoffDate { get; set; } = DateTime.Today.AddYears(-1);
    public bool CheckSales { get; set; } = true;
    public bool IncludeNeverSold { get; set; } = true;
    public bool CheckLastUpdate { get; set; } = true;
    public bool ExcludeWithPositiveStock { get; set; } = true;
    public bool OnlyWithPositiveStock { get; set; } = false;
    public Guid? CategoryId { get; set; }
    public Guid? MarkId { get; set; }
    public string? SearchTerm { get; set; }
    public bool IncludeBarcode { get; set; } = false; // Búsqueda por código de barras
}
