/*
 * Reports whether marking a notification as read succeeded, with an optional message.
 */
namespace Syrilix.ERP.Models.Notifications;

public class MarkNotificationReadResponse
{
    public bool Success { get; set; }
    public string? Message { get; set; }
}
