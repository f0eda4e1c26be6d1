/*
 * Describes one product as a list or detail row: its codes, the names of its related mark,
 * category and unit, pricing and tax, stock levels, variant data and promotion settings. Most
 * properties are init-only, but StockStatus, UnitName and Variants have setters, which lets them
 * be filled after the row is built; Variants nests further ProductItem rows.
 */
namespace Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Entities;
public class ProductItem
{
    public Guid ProductId { get; init; }
    public int ProductCode { get; init; }
    public string Name { get; init; } = string.Empty;
    public string MarkName { get; init; } = string.Empty;
    public decimal Iva { get; init; }
    public int IvaId { get; init; }
    public decimal Price { get; init; }
    public decimal CostPrice { get; init; }
    public bool Active { get; init; }
    public byte[] StockStatus { get; set; } = [];
    public decimal? Stock { get; init; }
    public decimal? MinimumStock { get; init; }
    public Guid CategoryId { get; init; }
    public string CategoryName { get; init; } = string.Empty;
    public string Barcode { get; init; } = string.Empty;
    public Guid UnitId { get; init; }
    public string UnitName { get; set; } = string.Empty;
    public bool Promotion { get; init; }
    public string Size { get; init; }
    public string Color { get; init; }
    public decimal? MargenGanancia { get; init; }
    public IibbTreatment IibbTreatment { get; init; }
    public string ProductTypeCode { get; init; } = string.Empty;
    public Guid? ParentProductId { get; init; }
    public decimal? RegularUnitPrice { get; init; }
    public bool IsOnlineExclusive { get; init; }
    public PromotionType? PromotionType { get; init; }
    /// <summary>
    /// Every promotion detail is nullable, so a row can carry any subset of them.
    /// </summary>
    public string PromotionBadgeText { get; init; }
    public string PromotionConditionText { get; init; }
    public decimal? PromotionDiscountPercent { get; init; }
    public int? PromotionBuyQuantity { get; init; }
    public int? PromotionPayQuantity { get; init; }
    public List<ProductItem> Variants { get; set; } = [];
}
