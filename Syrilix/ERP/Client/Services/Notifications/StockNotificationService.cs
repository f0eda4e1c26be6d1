/*
 * Client-side wrapper for the stock notification endpoints. It asks the server to analyze stock
 * levels, searches notifications page by page, and marks them read one at a time or in bulk, each
 * through an inherited BaseApiService helper.
 */
using Syrilix.ERP.Models.Notifications;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Client.Services.Notifications;

public class StockNotificationService : BaseApiService, IStockNotificationService
{
    public StockNotificationService(HttpClient httpClient, IAuthStateService authStateService)
        : base(httpClient, authStateService) { }

    public async Task<ServiceResponse<AnalyzeStockLevelsResponse>> AnalyzeStockLevelsAsync(AnalyzeStockLevelsRequest request, CancellationToken ct = default)
    {
        // Analysis is sent with PostAsync, so the request travels as the body rather than through
        // QueryAsync as the search does.
        return await PostAsync<AnalyzeStockLevelsResponse>("stock-notification/analyze", request, ct);
    }

    public async Task<ServiceResponse<PagedResult<StockNotificationItem>>> GetStockNotificationsAsync(GetStockNotificationsRequest request, CancellationToken ct = default)
    {
        return await QueryAsync<PagedResult<StockNotificationItem>>("stock-notification/search", request, ct);
    }

    public async Task<ServiceResponse<MarkNotificationReadResponse>> MarkNotificationReadAsync(MarkNotificationReadRequest request, CancellationToken ct = default)
    {
        // Single and bulk marking both use PUT and both return MarkNotificationReadResponse,
        // differing only in route and request type.
        return await PutAsync<MarkNotificationReadResponse>("stock-notification/mark-read", request, ct);
    }

    public async Task<ServiceResponse<MarkNotificationReadResponse>> BulkMarkNotificationsReadAsync(BulkMarkNotificationsReadRequest request, CancellationToken ct = default)
    {
        return await PutAsync<MarkNotificationReadResponse>("stock-notification/bulk-mark-read", request, ct);
    }
}
