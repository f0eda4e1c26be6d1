namespace Syrilix.Admin.Models.Notifications;

/// <summary>
/// Data transfer object for user notification information.
/// </summary>
public class NotificationDto : UserNotificationDto
{
}
