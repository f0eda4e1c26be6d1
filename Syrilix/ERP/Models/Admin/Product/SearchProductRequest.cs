/*
 * Product search filters layered on the shared paging request, covering the code, text,
 * classification, provider, barcode, stock, type, variant and warehouse criteria.
 */
namespace Syrilix.ERP.Models.Admin.Product;

using Syrilix.Shared.Models;

public class SearchProductRequest : PagedRequest
{
    public int? Code { get; init; }
    public string Name { get; init; }
    public string Term { get; init; }
    public Guid? MarkId { get; init; }
    public Guid? CategoryId { get; init; }
    public Guid? ProviderId { get; init; }
    public string BarCode { get; init; }
    public bool? Active { get; init; }
    /// <summary>
    /// An alias for Active that shares its storage, so when both are initialized the one assigned
    /// last wins.
    /// </summary>
    public bool? Status { get => Active; init => Active = value; }
    public string StockFilter { get; init; }
    public List<string> ProductTypeCodes { get; init; } = [];
    public string Size { get; init; }
    public string Color { get; init; }
    public Guid? ParentProductId { get; init; }
    public bool IncludeVariants { get; init; } = true;
    public bool IncludeBarcode { get; init; } = false;

    /// <summary>
    /// Unlike the other filters, it has a public setter, so it can be changed after construction.
    /// </summary>
    public bool ExportAll { get; set; } = false;

    public Guid? WarehouseId { get; init; }

    public Guid? CompanyId { get; init; }
    public Guid? ProductId { get; init; }
}
