using System.Net.Http.Json;
using Syrilix.ERP.Models.Admin.Category;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Err = Syrilix.Shared.Messages.Err.Net;

namespace Syrilix.ERP.Client.Services.Admin;

/// <summary>
/// Serviço para gestão de categorias usando HTTP
/// </summary>
public class CategoryService : BaseApiService, ICategoryService
{
    public CategoryService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService)
    {
    }

    /// <summary>
    /// Busca paginada de categorias
    /// </summary>
    public async Task<ServiceResponse<PagedResult<CategoryItem>>> SearchCategoriesAsync(SearchCategoryRequest request, CancellationToken ct = default)
    {
        // Search goes through QueryAsync with the whole request, while create and update pass
        // their request to PostAsync and PutAsync.
        return await QueryAsync<PagedResult<CategoryItem>>("categories/search", request, ct);
    }

    /// <summary>
    /// Lookup de categorias disponíveis
    /// </summary>
    public async Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetCategoryLookupAsync(LookupRequest rq, CancellationToken ct = default)
    {
        return await QueryAsync<IReadOnlyList<LookupItemDTO>>("categories/lookup", rq, ct);
    }

    /// <summary>
    /// Obtém uma categoria por ID
    /// </summary>
    public async Task<ServiceResponse<GetCategoryResponse>> GetCategoryAsync(Guid id, CancellationToken ct = default)
    {
        // The Guid is formatted with its default "D" form, so the path looks like "categories/"
        // followed by 36 characters with hyphens.
        return await GetAsync<GetCategoryResponse>($"categories/{id}", ct);
    }

    /// <summary>
    /// Cria uma nova categoria
    /// </summary>
    public async Task<ServiceResponse<SaveCategoryResponse>> CreateCategoryAsync(SaveCategoryRequest request, CancellationToken ct = default)
    {
        return await PostAsync<SaveCategoryResponse>("categories", request, ct);
    }

    /// <summary>
    /// Atualiza uma categoria existente
    /// </summary>
    public async Task<ServiceResponse<SaveCategoryResponse>> UpdateCategoryAsync(Guid id, SaveCategoryRequest request, CancellationToken ct = default)
    {
        // The route id selects the category to change; the body uses the same SaveCategoryRequest
        // as create.
        return await PutAsync<SaveCategoryResponse>($"categories/{id}", request, ct);
    }

    /// <summary>
    /// Exclui uma categoria
    /// </summary>
    public async Task<ServiceResponse<object>> DeleteCategoryAsync(DeleteCategoryRequest rq, CancellationToken ct = default)
    {
        // Only rq.CategoryId is used, to build the route; no other field of rq is passed on.
        return await DeleteAsync<object>($"categories/{rq.CategoryId}", ct);
    }
}
