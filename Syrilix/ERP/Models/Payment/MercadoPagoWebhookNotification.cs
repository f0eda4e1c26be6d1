/*
 * Models an incoming webhook notification. Its own Id is numeric, while the nested Data holds the
 * referenced resource id as a string.
 */
namespace Syrilix.ERP.Models.Payment;

public class MercadoPagoWebhookNotification
{
	public string Action { get; set; }

	public string ApiVersion { get; set; }

	public WebhookData Data { get; set; }

	public DateTime DateCreated { get; set; }

	public long Id { get; set; }

	public bool LiveMode { get; set; }

	public string Type { get; set; }

	public string UserId { get; set; }

	public MercadoPagoWebhookNotification() { }
}
