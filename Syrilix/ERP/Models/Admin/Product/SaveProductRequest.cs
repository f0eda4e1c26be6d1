/*
 * Carries a full product for saving: catalog identity, classification, pricing and tax, stock and
 * traceability flags, variant data, related providers, per-warehouse stock settings and web
 * catalog fields. Several lists default to empty, but SubCategories and Variants have no
 * initializer and start as null, so code that reads them must handle null.
 */
namespace Syrilix.ERP.Models.Admin.Product;

using Syrilix.Shared.Entities;
using global::System.Collections.Generic;

public class SaveProductRequest
{
    public Guid? ProductId { get; set; }
    /// <summary>
    /// Sent as a string, while ProductItem and the search request hold the product code as an int.
    /// </summary>
    public string ProductCode { get; set; }
    public string Name { get; set; } = string.Empty;
    public Guid CategoryId { get; set; }
    public List<Guid> SubCategories { get; set; }
    /// <summary>
    /// Defaults to FinishedProduct when the caller sends no type code; the value is a free string,
    /// not an enum.
    /// </summary>
    public string ProductTypeCode { get; set; } = "FinishedProduct";
    public string Tags { get; set; }
    public Guid MarkId { get; set; }
    public Guid UnitId { get; set; }
    public string Barcode { get; set; } = string.Empty;
    public decimal Price { get; set; }
    public decimal Iva { get; set; }
    public int IvaId { get; set; }
    public bool Active { get; set; }
    public bool CheckStock { get; set; }
    public bool Promotion { get; set; }
    public decimal? MargenGanancia { get; set; }
    public IibbTreatment IibbTreatment { get; set; }
    public decimal CostPrice { get; set; }
    public bool RequiresBatch { get; set; }
    public bool RequiresSerial { get; set; }
    public int? ShelfLifeDays { get; set; }
    public string Size { get; set; }
    public string Color { get; set; }
    public Guid? ParentProductId { get; set; }
    public List<ProductVariantInputDto> Variants { get; set; }
    public List<Guid> Providers { get; set; } = [];
    public List<WarehouseStockDto> StockSettings { get; set; } = [];

    // E-commerce / Delivery & Extended Catalog
    public decimal? WebPrice { get; set; }
    /// <summary>
    /// Defaults to Both; like ProductTypeCode, it is a plain string whose allowed values are not
    /// checked here.
    /// </summary>
    public string SalesChannel { get; set; } = "Both";
    public string WebDescription { get; set; }
    public bool IsFeatured { get; set; }
    public bool IsFlashSale { get; set; }
    public DateTime? FlashSaleEndAt { get; set; }
    public decimal? WeightGrams { get; set; }
    public decimal? HeightCm { get; set; }
    public decimal? WidthCm { get; set; }
    public decimal? LengthCm { get; set; }
    public string Slug { get; set; }
    public string NutritionalWarnings { get; set; }
}
