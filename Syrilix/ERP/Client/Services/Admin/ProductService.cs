/*
 * Client-side product catalogue access that sends most calls to the backend API through the
 * inherited query, get, post, put and delete helpers, using relative routes. Search and
 * single-product lookup first check the connectivity service. When it reports offline, they answer
 * from the local persistence store and map its product records into the same response shapes the
 * API returns. Product types are memoised per tenant in a concurrent dictionary, so repeat calls
 * during the service's lifetime skip the network. The tenant provider also supplies the tenant id
 * that is appended to image preview URLs built from the HttpClient base address.
 */
using Syrilix.Admin.Models;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Models;
using Syrilix.Shared.Security;
using System.Collections.Concurrent;


namespace Syrilix.ERP.Client.Services.Admin
{
    public class ProductService : BaseApiService, IProductService
    {
        private readonly IConnectivityStatusService _connectivity;
        private readonly ILocalPersistenceService _local;
        private readonly IClientTenantProvider _tenantProvider;
        /// <summary>
        /// Keyed by tenant id so each tenant has its own list. Entries are written only from
        /// successful, non-empty responses in GetProductTypesAsync.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, List<ProductTypeDto>> _productTypesCache = new();

        public ProductService(HttpClient httpClient, IAuthStateService authStateService, IConnectivityStatusService connectivity, ILocalPersistenceService local, IClientTenantProvider tenantProvider)
            : base(httpClient, authStateService)
        {
            _connectivity = connectivity;
            _local = local;
            _tenantProvider = tenantProvider;
        }

        public async Task<ServiceResponse<PagedResult<ProductItem>>> SearchProductsAsync(SearchProductRequest request, CancellationToken ct = default)
        {
            // Offline search answers from the local store alone and does not try the server route.
            if (_connectivity.IsOffline)
            {
                // SearchTerm wins over Name. With both null, the local search receives an empty
                // string.
                var searchStr = request.SearchTerm ?? request.Name ?? "";
                var localRes = await _local.SearchProductsAsync(searchStr);
                // Local records carry Description and TaxRate, which become the API's Name and
                // Iva. All local hits come back as a single page: 7 matches give TotalCount 7,
                // PageIndex 0 and PageSize 7, while no matches give PageSize 20, so the page size
                // is never zero.
                return new ServiceResponse<PagedResult<ProductItem>>
                {
                    Data = new PagedResult<ProductItem>
                    {
                        Items = localRes.Select(x => new ProductItem 
                        { 
                            ProductId = x.ProductId, 
                            ProductCode = x.ProductCode, 
                            Name = x.Description, 
                            Price = x.Price,
                            Iva = x.TaxRate,
                            Barcode = x.Barcode
                        }).ToList(),
                        TotalCount = localRes.Count,
                        PageIndex = 0,
                        PageSize = localRes.Count == 0 ? 20 : localRes.Count
                    }
                };
            }
            return await QueryAsync<PagedResult<ProductItem>>("products/search", request, ct);
        }

        /// <summary>
        /// Lookup has no offline branch, so it always calls the server.
        /// </summary>
        public async Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetProductLookupAsync(SearchProductRequest request, CancellationToken ct = default)
        {
            return await QueryAsync<IReadOnlyList<LookupItemDTO>>("products/lookup", request, ct);
        }

        public async Task<ServiceResponse<GetProductResponse>> GetProductAsync(Guid id, CancellationToken ct = default)
        {
            if (_connectivity.IsOffline)
            {
                // The whole local list is loaded and scanned linearly for the id.
                var products = await _local.GetProductsAsync();
                var prod = products.FirstOrDefault(x => x.ProductId == id);
                // A local miss does not return an error. Control falls through to the network call
                // below even while the connectivity service reports offline.
                if (prod != null)
                {
                    // IsService picks the type code: true gives Service and false gives
                    // FinishedProduct. IsPromo becomes Promotion.
                    return new ServiceResponse<GetProductResponse>
                    {
                        Data = new GetProductResponse
                        {
                            ProductId = prod.ProductId,
                            ProductCode = prod.ProductCode,
                            Name = prod.Description,
                            Price = prod.Price,
                            Iva = prod.TaxRate,
                            Barcode = prod.Barcode,
                            Promotion = prod.IsPromo,
                            ProductTypeCode = prod.IsService ? "Service" : "FinishedProduct"
                        }
                    };
                }
            }
            return await GetAsync<GetProductResponse>($"products/{id}", ct);
        }

        public async Task<ServiceResponse<GetProductResponse>> GetProductAsync(GetProductRequest request, CancellationToken ct = default)
        {
            if (_connectivity.IsOffline)
            {
                ProductModel? prod = null;
                // Lookup keys are tried in a fixed order: a non-empty ProductId, then ProductCode,
                // then a non-empty BarCode. Only the first key present is used, so a request
                // carrying both a code and a barcode searches by code alone, and a miss on the
                // code is not retried by barcode.
                if (request.ProductId.HasValue && request.ProductId.Value != Guid.Empty)
                {
                    var products = await _local.GetProductsAsync();
                    prod = products.FirstOrDefault(x => x.ProductId == request.ProductId.Value);
                }
                else if (request.ProductCode.HasValue)
                {
                    prod = await _local.GetProductByCodeAsync(request.ProductCode.Value);
                }
                else if (!string.IsNullOrEmpty(request.BarCode))
                {
                    prod = await _local.GetProductByBarcodeAsync(request.BarCode);
                }

                // With no usable key or no local match, execution continues to the POST below.
                if (prod != null)
                {
                    return new ServiceResponse<GetProductResponse>
                    {
                        Data = new GetProductResponse
                        {
                            ProductId = prod.ProductId,
                            ProductCode = prod.ProductCode,
                            Name = prod.Description,
                            Price = prod.Price,
                            Iva = prod.TaxRate,
                            Barcode = prod.Barcode,
                            Promotion = prod.IsPromo,
                            ProductTypeCode = prod.IsService ? "Service" : "FinishedProduct"
                        }
                    };
                }
            }
            // Online, the whole request is posted to products/info, which resolves whichever keys
            // it carries.
            return await PostAsync<GetProductResponse>("products/info", request, ct);
        }

        /// <summary>
        /// Create and update share SaveProductRequest. Create posts to products, while update puts
        /// to products/{id}, taking the id from the argument rather than the request.
        /// </summary>
        public async Task<ServiceResponse<SaveProductResponse>> CreateProductAsync(SaveProductRequest request, CancellationToken ct = default)
        {
            return await PostAsync<SaveProductResponse>("products", request, ct);
        }

        public async Task<ServiceResponse<SaveProductResponse>> UpdateProductAsync(Guid id, SaveProductRequest request, CancellationToken ct = default)
        {
            return await PutAsync<SaveProductResponse>($"products/{id}", request, ct);
        }

        public async Task<ServiceResponse<object>> DeleteProductAsync(Guid id, CancellationToken ct = default)
        {
            return await DeleteAsync<object>($"products/{id}", ct);
        }

        public async Task<ServiceResponse<List<ProductImageDto>>> GetProductImagesAsync(Guid productId, CancellationToken ct = default)
        {
            return await GetAsync<List<ProductImageDto>>($"products/{productId}/images", ct);
        }

        public async Task<ServiceResponse<bool>> DeleteProductImageAsync(Guid imageId, CancellationToken ct = default)
        {
            return await DeleteAsync<bool>($"products/images/{imageId}", ct);
        }

        public async Task<ServiceResponse<bool>> SetProductPrimaryImageAsync(Guid imageId, CancellationToken ct = default)
        {
            // The set-primary route carries no body, so null is passed as the content.
            return await PutAsync<bool>($"products/images/{imageId}/set-primary", null, ct);
        }

        /// <summary>
        /// Builds an absolute preview URL from the HttpClient base address without any network
        /// call. If BaseAddress is null, the result is the relative storage path alone.
        /// </summary>
        public string GetProductImagePreviewUrl(Guid fileStorageId)
        {
            // Construir la URL del endpoint de preview de storage al backend
            var baseUrl = HttpClient.BaseAddress?.ToString() ?? string.Empty;
            var url = $"storage/preview/{fileStorageId}";
            
            // Asegurarnos de que la base termina con slash y el url no empiece con slash
            if (!string.IsNullOrEmpty(baseUrl) && !baseUrl.EndsWith("/"))
            {
                // The separator keeps the base path and the route from running together: a base
                // ending in /api becomes /api/ before storage/preview/{id} is appended.
                baseUrl += "/";
            }
            
            if (url.StartsWith("/"))
            {
                url = url.Substring(1);
            }
            
            // Añadir el tenantId como query para que el backend sepa de qué inquilino es (si es un endpoint anónimo o se requiera)
            var tenantId = _tenantProvider.GetTenantId();
            // The tenant id travels as a query parameter. When the provider returns Guid.Empty,
            // the query is left off.
            if (tenantId != Guid.Empty)
            {
                url += $"?tenantId={tenantId}";
            }

            return baseUrl + url;
        }

        public async Task<ServiceResponse<List<ProductComponentDto>>> GetProductComponentsAsync(Guid productId, CancellationToken ct = default)
        {
            return await GetAsync<List<ProductComponentDto>>($"products/{productId}/components", ct);
        }

        public async Task<ServiceResponse<bool>> UpdateProductComponentsAsync(Guid productId, List<ProductComponentDto> components, CancellationToken ct = default)
        {
            // The full component list is posted as one body to the same route that
            // GetProductComponentsAsync reads.
            return await PostAsync<bool>($"products/{productId}/components", components, ct);
        }

        public async Task<ServiceResponse<List<ProductTypeDto>>> GetProductTypesAsync(CancellationToken ct = default)
        {
            // The tenant is read once, so the cache lookup and any later store use the same key.
            Guid tenantId = _tenantProvider.GetTenantId();

            // Cache: una llamada fresca por sesion + tenant. Las tipologias son catalogo estable.
            {
                // A cached list is returned only when it has items, and always as a fresh copy, so
                // a caller that edits its list leaves the cache unchanged.
                if (_productTypesCache.TryGetValue(tenantId, out var cached) && cached.Count > 0)
                {
                    return new ServiceResponse<List<ProductTypeDto>> { Data = cached.ToList() };
                }

                ServiceResponse<List<ProductTypeDto>> svcRes = await GetAsync<List<ProductTypeDto>>("products/types", ct);
                // Failed or empty responses are handed back without caching, so the next call
                // retries the server. A successful non-empty list is stored as its own copy, so
                // the cache and the returned response do not share one list object.
                if (svcRes != null && svcRes.Status)
                {
                    var data = svcRes.Data;
                    if (data != null && data.Count > 0)
                        _productTypesCache[tenantId] = svcRes.Data.ToList();
                }
                return svcRes;
            }
        }

        public async Task<ServiceResponse<ProductItem>> GetProductByProviderSkuAsync(Guid providerId, string providerSku, CancellationToken ct = default)
        {
            return await GetAsync<ProductItem>($"products/by-provider-sku/{providerId}/{providerSku}", ct);
        }

        public async Task<ServiceResponse<bool>> BulkUpdatePricesAsync(BulkPriceUpdateRequest request, CancellationToken ct = default)
        {
            return await PostAsync<bool>("products/bulk-price-update", request, ct);
        }

        public async Task<ServiceResponse<List<ProductCleanupCandidateDto>>> GetCleanupCandidatesAsync(ProductCleanupFilterRequest filter, CancellationToken ct = default)
        {
            // The cleanup candidate and duplicate-group queries send their filters as POST bodies
            // rather than using GET.
            return await PostAsync<List<ProductCleanupCandidateDto>>("products/bulk-cleanup/candidates", filter, ct);
        }

        public async Task<ServiceResponse<ProductCleanupResultDto>> ExecuteCleanupAsync(ProductCleanupExecuteRequest request, CancellationToken ct = default)
        {
            return await PostAsync<ProductCleanupResultDto>("products/bulk-cleanup/execute", request, ct);
        }

        public async Task<ServiceResponse<List<ProductDuplicateGroupDto>>> GetDuplicateCandidatesAsync(ProductDuplicateFilterRequest filter, CancellationToken ct = default)
        {
            return await PostAsync<List<ProductDuplicateGroupDto>>("products/bulk-cleanup/duplicates", filter, ct);
        }

        public async Task<ServiceResponse<ProductUnifyResultDto>> UnifyDuplicateProductsAsync(ProductUnifyExecuteRequest request, CancellationToken ct = default)
        {
            return await PostAsync<ProductUnifyResultDto>("products/bulk-cleanup/unify", request, ct);
        }

        public async Task<ServiceResponse<bool>> QuickRenameProductAsync(QuickRenameProductRequest request, CancellationToken ct = default)
        {
            return await PostAsync<bool>("products/bulk-cleanup/quick-rename", request, ct);
        }

        public async Task<ServiceResponse<ProductIntuitionResponse>> EvaluateProductIntuitionAsync(ProductIntuitionRequest request, CancellationToken ct = default)
        {
            return await PostAsync<ProductIntuitionResponse>("products/intuition", request, ct);
        }
    }
}
