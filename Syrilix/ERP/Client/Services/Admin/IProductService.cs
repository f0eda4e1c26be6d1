/*
 * Declares the client contract for products. It covers search, lookup, fetch, create, update and
 * delete, along with images, components and product types. It also offers lookup by provider SKU,
 * bulk price updates, cleanup and duplicate-merge flows, quick rename and an intuition evaluation.
 * All calls are asynchronous and return ServiceResponse wrappers, except the image preview URL
 * builder.
 */
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin
{
    /// <summary>
    /// Interfaz para el servicio de Productos (Cliente)
    /// </summary>
    public interface IProductService
    {
        Task<ServiceResponse<PagedResult<ProductItem>>> SearchProductsAsync(SearchProductRequest request, CancellationToken ct = default);
        /// <summary>
        /// Lookup reuses SearchProductRequest rather than the LookupRequest used by other services.
        /// </summary>
        Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetProductLookupAsync(SearchProductRequest request, CancellationToken ct = default);
        Task<ServiceResponse<GetProductResponse>> GetProductAsync(Guid id, CancellationToken ct = default);
        /// <summary>
        /// Overload of the fetch above that takes a request object instead of a bare Guid.
        /// </summary>
        Task<ServiceResponse<GetProductResponse>> GetProductAsync(GetProductRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveProductResponse>> CreateProductAsync(SaveProductRequest request, CancellationToken ct = default);
        Task<ServiceResponse<SaveProductResponse>> UpdateProductAsync(Guid id, SaveProductRequest request, CancellationToken ct = default);
        Task<ServiceResponse<object>> DeleteProductAsync(Guid id, CancellationToken ct = default);
        Task<ServiceResponse<List<ProductImageDto>>> GetProductImagesAsync(Guid productId, CancellationToken ct = default);
        /// <summary>
        /// Image delete and primary-image selection address the image by its own id, not by the
        /// product id.
        /// </summary>
        Task<ServiceResponse<bool>> DeleteProductImageAsync(Guid imageId, CancellationToken ct = default);
        Task<ServiceResponse<bool>> SetProductPrimaryImageAsync(Guid imageId, CancellationToken ct = default);
        /// <summary>
        /// The only synchronous member: it builds a preview URL string from a file storage id.
        /// </summary>
        string GetProductImagePreviewUrl(Guid fileStorageId);
        Task<ServiceResponse<List<ProductComponentDto>>> GetProductComponentsAsync(Guid productId, CancellationToken ct = default);
        /// <summary>
        /// The whole component list for a product is sent in one call, with a bool for the outcome.
        /// </summary>
        Task<ServiceResponse<bool>> UpdateProductComponentsAsync(Guid productId, List<ProductComponentDto> components, CancellationToken ct = default);
        Task<ServiceResponse<List<ProductTypeDto>>> GetProductTypesAsync(CancellationToken ct = default);
        /// <summary>
        /// Finds a product by the provider's Guid and that provider's SKU string together.
        /// </summary>
        Task<ServiceResponse<ProductItem>> GetProductByProviderSkuAsync(Guid providerId, string providerSku, CancellationToken ct = default);
        Task<ServiceResponse<bool>> BulkUpdatePricesAsync(BulkPriceUpdateRequest request, CancellationToken ct = default);
        /// <summary>
        /// Cleanup is split in two: a filter yields candidate DTOs, and ExecuteCleanupAsync takes a
        /// separate execute request that returns a result DTO.
        /// </summary>
        Task<ServiceResponse<List<ProductCleanupCandidateDto>>> GetCleanupCandidatesAsync(ProductCleanupFilterRequest filter, CancellationToken ct = default);
        Task<ServiceResponse<ProductCleanupResultDto>> ExecuteCleanupAsync(ProductCleanupExecuteRequest request, CancellationToken ct = default);
        /// <summary>
        /// Duplicate handling mirrors cleanup: the filter yields groups of candidates, and
        /// unification takes its own execute request.
        /// </summary>
        Task<ServiceResponse<List<ProductDuplicateGroupDto>>> GetDuplicateCandidatesAsync(ProductDuplicateFilterRequest filter, CancellationToken ct = default);
        Task<ServiceResponse<ProductUnifyResultDto>> UnifyDuplicateProductsAsync(ProductUnifyExecuteRequest request, CancellationToken ct = default);
        Task<ServiceResponse<bool>> QuickRenameProductAsync(QuickRenameProductRequest request, CancellationToken ct = default);
        Task<ServiceResponse<ProductIntuitionResponse>> EvaluateProductIntuitionAsync(ProductIntuitionRequest request, CancellationToken ct = default);
    }
}
