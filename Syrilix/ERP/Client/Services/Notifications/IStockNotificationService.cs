namespace Syrilix.ERP.Client.Services.Notifications;

using Shared.Models;
using Syrilix.ERP.Models.Notifications;

/// <summary>
/// Interface defining the contract for managing stock notifications on the client side.
/// </summary>
public interface IStockNotificationService
{
    /// <summary>
    /// Sends a request to analyze the current global stock levels against product parameters and generates alerts.
    /// </summary>
    /// <param name="request">The request parameters containing target Tenant ID.</param>
    /// <param name="ct">Cancellation token for optional asynchronous task cancellation.</param>
    /// <returns>A <see cref="ServiceResponse{AnalyzeStockLevelsResponse}"/> containing the count of generated alerts.</returns>
    Task<ServiceResponse<AnalyzeStockLevelsResponse>> AnalyzeStockLevelsAsync(AnalyzeStockLevelsRequest request, CancellationToken ct = default);

    /// <summary>
    /// Sends a request to fetch a paginated list of stock notifications for a tenant.
    /// </summary>
    /// <param name="request">The paginated search request parameters containing Tenant ID, page index, page size, etc.</param>
    /// <param name="ct">Cancellation token for optional asynchronous task cancellation.</param>
    /// <returns>A <see cref="ServiceResponse{PagedResult{StockNotificationItem}}"/> containing the paginated notification results.</returns>
    Task<ServiceResponse<PagedResult<StockNotificationItem>>> GetStockNotificationsAsync(GetStockNotificationsRequest request, CancellationToken ct = default);

    /// <summary>
    /// Sends a request to mark a single stock notification as read.
    /// </summary>
    /// <param name="request">The mark read request parameters including the Tenant ID and Notification ID.</param>
    /// <param name="ct">Cancellation token for optional asynchronous task cancellation.</param>
    /// <returns>A <see cref="ServiceResponse{MarkNotificationReadResponse}"/> indicating whether the notification was successfully marked read.</returns>
    Task<ServiceResponse<MarkNotificationReadResponse>> MarkNotificationReadAsync(MarkNotificationReadRequest request, CancellationToken ct = default);

    /// <summary>
    /// Sends a request to mark multiple stock notifications as read in bulk.
    /// </summary>
    /// <param name="request">The bulk mark read request parameters including the Tenant ID and an array of unique Notification IDs.</param>
    /// <param name="ct">Cancellation token for optional asynchronous task cancellation.</param>
    /// <returns>A <see cref="ServiceResponse{MarkNotificationReadResponse}"/> indicating whether the notifications were successfully marked read.</returns>
    Task<ServiceResponse<MarkNotificationReadResponse>> BulkMarkNotificationsReadAsync(BulkMarkNotificationsReadRequest request, CancellationToken ct = default);
}
