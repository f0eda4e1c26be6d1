/*
 * Describes one payment integration's configuration, including credentials marked with the
 * Sensitive attribute and flags that report whether those credentials exist.
 */
using Syrilix.Shared.Serialization;
namespace Syrilix.ERP.Models.Payment;

public class GetPaymentIntegrationResponse
{
	public Guid Id { get; set; }

	public string Name { get; set; } = string.Empty;

	public string Provider { get; set; } = string.Empty;

	public string Channel { get; set; } = "InStore";

	public string BaseUrl { get; set; } = string.Empty;

	[Sensitive]
	public string AccessToken { get; set; } = string.Empty;

	/// <summary>
	/// HasAccessToken and HasWebhookSecret are plain flags and are not derived from the secret
	/// values, so whoever builds this response must set them alongside the secrets.
	/// </summary>
	public bool HasAccessToken { get; set; } = false;

	public string? PublicKey { get; set; }

	public string? MerchantId { get; set; }

	[Sensitive]
	public string? WebhookSecret { get; set; }

	public bool HasWebhookSecret { get; set; } = false;

	public bool UseSandbox { get; set; } = false;

	public bool IsDefault { get; set; } = false;

	public bool Inactive { get; set; } = false;
}
