/*
 * Carries the Guid of one notification to mark as read.
 */
using System;

namespace Syrilix.ERP.Models.Notifications;

public class MarkNotificationReadRequest
{
    public Guid NotificationId { get; set; }
}
