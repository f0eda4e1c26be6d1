/*
 * Holds a webhook notification body as two classes: event metadata on the outer object and a
 * nested object that carries only the related resource id.
 */
namespace Syrilix.Shared.Models.Payment;

/// <summary>
/// Payload que llega al webhook de MercadoPago por POST.
/// </summary>
public class WebhookNotificationPayload
{
    public string? Id { get; set; }
    public bool LiveMode { get; set; }
    public string? Type { get; set; }
    public DateTime? DateCreated { get; set; }
    public string? ApplicationId { get; set; }
    public string? UserId { get; set; }
    public int Version { get; set; }
    public string? ApiVersion { get; set; }
    public string? Action { get; set; }
    /// <summary>
    /// Nullable, so a body without a data object leaves this null; read Data?.Id defensively.
    /// </summary>
    public WebhookNotificationData? Data { get; set; }
}

public class WebhookNotificationData
{
    public string? Id { get; set; }
}
