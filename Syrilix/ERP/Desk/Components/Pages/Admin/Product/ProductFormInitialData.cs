using Syrilix.ERP.Models.Admin.Company;
using Syrilix.ERP.Models.Admin.PriceHistory;
using Syrilix.ERP.Models.Admin.Product;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

/// <summary>
/// Data pre-fetched by <see cref="ProductFormPreloader"/> for the product form in edit mode.
/// </summary>
public class ProductFormInitialData
{
    /// <summary>
    /// Product has no default and must be set by the preloader. The lists default to empty.
    /// </summary>
    public GetProductResponse Product { get; init; } = null!;
    public List<ProductTypeDto> ProductTypes { get; init; } = new();
    public GetCompanyResponse? Company { get; init; }
    public List<ProductImageDto> Images { get; init; } = new();
    public List<PriceHistoryModel> PriceHistories { get; init; } = new();
}
