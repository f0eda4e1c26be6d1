/*
 * Declares the client contract for price lists and the items inside them. Lists are searched,
 * fetched, saved and deleted on their own. Item calls are scoped by the owning list's Guid.
 */
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Admin;

public interface IPriceListService
{
    Task<ServiceResponse<PagedResult<PriceListSummaryDto>>> SearchPriceListsAsync(SearchPriceListRequest request, CancellationToken ct = default);
    Task<ServiceResponse<GetPriceListResponse>> GetAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Save takes no separate id argument, unlike the item operations below.
    /// </summary>
    Task<ServiceResponse<SavePriceListResponse>> SaveAsync(SavePriceListRequest request, CancellationToken ct = default);
    Task<ServiceResponse<DeletePriceListResponse>> DeleteAsync(Guid id, CancellationToken ct = default);
    /// <summary>
    /// Item search is paged, and the parent priceListId travels apart from the filter request.
    /// </summary>
    Task<ServiceResponse<PagedResult<PriceListItemDto>>> SearchPriceListItemsAsync(Guid priceListId, SearchPriceListItemRequest request, CancellationToken ct = default);
    Task<ServiceResponse<SavePriceListItemResponse>> SaveItemAsync(Guid priceListId, SavePriceListItemRequest request, CancellationToken ct = default);
    /// <summary>
    /// Deleting an item needs both the list id and the item id.
    /// </summary>
    Task<ServiceResponse<DeletePriceListItemResponse>> DeleteItemAsync(Guid priceListId, Guid id, CancellationToken ct = default);
}
