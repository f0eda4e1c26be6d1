/*
 * Declares the client-side contract for category administration: paged search, a lookup list,
 * fetch by id, create, update and delete. Each call wraps its payload in a ServiceResponse and
 * accepts an optional cancellation token.
 */
using Syrilix.ERP.Models.Admin.Category;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

public interface ICategoryService
{
    Task<ServiceResponse<PagedResult<CategoryItem>>> SearchCategoriesAsync(SearchCategoryRequest request, CancellationToken ct = default);
    Task<ServiceResponse<IReadOnlyList<LookupItemDTO>>> GetCategoryLookupAsync(LookupRequest rq, CancellationToken ct = default);
    Task<ServiceResponse<GetCategoryResponse>> GetCategoryAsync(Guid id, CancellationToken ct = default);
    Task<ServiceResponse<SaveCategoryResponse>> CreateCategoryAsync(SaveCategoryRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SaveCategoryResponse>> UpdateCategoryAsync(Guid id, SaveCategoryRequest request, CancellationToken ct = default);
    /// <summary>
    /// Unlike fetch and update, delete takes a request object rather than a bare id, and its
    /// payload is typed only as object.
    /// </summary>
    Task<ServiceResponse<object>> DeleteCategoryAsync(DeleteCategoryRequest rq, CancellationToken ct = default);
}
