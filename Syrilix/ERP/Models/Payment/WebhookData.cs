/*
 * Nested webhook payload that holds the referenced resource id as a string.
 */
namespace Syrilix.ERP.Models.Payment;

public class WebhookData
{
	public string Id { get; set; }

	public WebhookData() { }
}
