/*
 * Notification for a single user: Id names the notification and UserId its recipient, with title,
 * message text, read flag and creation time.
 */
namespace Syrilix.Admin.Models.Notifications;

/// <summary>
/// Notification addressed to a user.
/// </summary>
public class UserNotificationDto
{
    public Guid Id { get; set; }
    public Guid UserId { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public bool IsRead { get; set; }
    public DateTime CreatedAt { get; set; }
}
