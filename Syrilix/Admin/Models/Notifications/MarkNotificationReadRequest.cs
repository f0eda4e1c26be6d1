namespace Syrilix.Admin.Models.Notifications;

/// <summary>
/// Request to mark a notification as read.
/// </summary>
public class MarkNotificationReadRequest
{
    /// <summary>
    /// Gets or sets the notification ID.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid NotificationId { get; set; }
}
