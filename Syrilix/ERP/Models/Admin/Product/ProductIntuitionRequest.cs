/*
 * Sends a product's name, barcode and providers for live checks while the product is entered. The
 * response can carry a barcode conflict, similar-name matches, and a suggested category (with its
 * reason) and mark.
 */
using System;
using System.Collections.Generic;
namespace Syrilix.ERP.Models.Admin.Product;
public class ProductIntuitionRequest
{
    public Guid? ExcludeProductId { get; set; } // Para ignorarse a sí mismo en modo edición
    public string? Name { get; set; }
    public string? Barcode { get; set; }
    public List<Guid> ProviderIds { get; set; } = new();
}
public class ProductIntuitionResponse
{
    public ProductDuplicateItemDto? BarcodeConflict { get; set; }
    public List<ProductDuplicateItemDto> SimilarNameMatches { get; set; } = new();
    public Guid? SuggestedCategoryId { get; set; }
    public string? SuggestedCategoryName { get; set; }
    public string? CategorySuggestionReason { get; set; }
    public Guid? SuggestedMarkId { get; set; }
    public string? SuggestedMarkName { get; set; }
}
