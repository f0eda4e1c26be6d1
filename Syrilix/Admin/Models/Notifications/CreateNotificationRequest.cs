namespace Syrilix.Admin.Models.Notifications;

/// <summary>
/// New notification for a user (POST api/notifications).
/// </summary>
public class CreateNotificationRequest
{
}
