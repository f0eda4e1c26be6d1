/*
 * Describes a product proposed for cleanup, with its prices, stock and audit dates. The day counts
 * are not stored; they are computed from those dates each time they are read. IsSelected starts
 * true, so every row begins checked.
 */
using System;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductCleanupCandidateDto
{
    public Guid ProductId { get; set; }
    public int ProductCode { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? CategoryName { get; set; }
    public string? MarkName { get; set; }
    public decimal Price { get; set; }
    public decimal CostPrice { get; set; }
    public decimal TotalStock { get; set; }
    public bool Inactive { get; set; }
    // Fechas de auditoría
    public DateTime? LastSaleDate { get; set; }
    /// <summary>
    /// Counts whole calendar days from the sale date to today and ignores the time of day. For
    /// example, a sale at 18:00 three days ago gives 3. A null date stays null.
    /// </summary>
    public int? DaysWithoutSales => LastSaleDate.HasValue ? (int)(DateTime.Today - LastSaleDate.Value.Date).TotalDays : null;
    public DateTime? LastUpdateDate { get; set; }
    public string? LastUpdateUser { get; set; }
    public int? DaysWithoutUpdate => LastUpdateDate.HasValue ? (int)(DateTime.Today - LastUpdateDate.Value.Date).TotalDays : null;
    // Control de dependencias e inactividad forzada
    public bool HasDependencies { get; set; }
    public bool ForceInactive { get; set; }
    // Control de UI: Casilla seleccionada por defecto
    public bool IsSelected { get; set; } = true;
}
