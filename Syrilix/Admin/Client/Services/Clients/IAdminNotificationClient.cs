/*
 * Declares the admin client for user notifications: listing, creating, an existence check, marking
 * one or all as read, deleting one, and clearing read ones. Every method returns ServiceResponse,
 * with bool used for the check and for each state change.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Syrilix.Admin.Models.Notifications;
using Syrilix.Shared.Models;

namespace Syrilix.Admin.Client.Services.Clients;

public interface IAdminNotificationClient
{
    Task<ServiceResponse<List<UserNotificationDto>>> GetNotificationsAsync(string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<UserNotificationDto>> CreateNotificationAsync(CreateNotificationRequest request, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// The type string is required. userId is nullable but has no default, so callers must pass it
    /// explicitly. referenceId and sinceUtc are optional filters that default to null.
    /// </summary>
    Task<ServiceResponse<bool>> ExistsAsync(Guid? userId, string type, Guid? referenceId = null, DateTime? sinceUtc = null, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<bool>> MarkAsReadAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<bool>> MarkAllAsReadAsync(string? authToken = null, CancellationToken ct = default);
    Task<ServiceResponse<bool>> DeleteNotificationAsync(Guid id, string? authToken = null, CancellationToken ct = default);
    /// <summary>
    /// Like MarkAllAsReadAsync, this takes no notification id, unlike MarkAsReadAsync and
    /// DeleteNotificationAsync.
    /// </summary>
    Task<ServiceResponse<bool>> ClearReadNotificationsAsync(string? authToken = null, CancellationToken ct = default);
}
