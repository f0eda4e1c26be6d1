namespace Syrilix.ERP.Models.Admin.Product;

/// <summary>
/// Input for one product variant: its size, color, barcode, optional price and cost price, and
/// per-warehouse stock settings, with a nullable identifier.
/// </summary>
public class ProductVariantInputDto
{
    public Guid? ProductId { get; set; }
    public string Size { get; set; } = string.Empty;
    public string Color { get; set; }
    public string Barcode { get; set; }
    public decimal? Price { get; set; }
    public decimal? CostPrice { get; set; }
    public List<WarehouseStockDto> StockSettings { get; set; } = [];
}
