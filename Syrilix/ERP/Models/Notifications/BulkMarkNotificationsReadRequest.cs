/*
 * Lists the notification Guids to mark as read in one call.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Notifications;

public class BulkMarkNotificationsReadRequest
{
    /// <summary>
    /// null! only silences the nullable warning, so the list is null unless the caller sets it.
    /// </summary>
    public List<Guid> NotificationIds { get; set; } = null!;
}
