/*
 * A reduced view of a payment integration, with identity, provider, channel and status flags but
 * no URLs or credentials.
 */
namespace Syrilix.ERP.Models.Payment;

public class PaymentIntegrationSummaryDto
{
	public Guid Id { get; set; }

	public string Name { get; set; } = string.Empty;

	public string Provider { get; set; } = string.Empty;

	public string Channel { get; set; } = "InStore";

	public bool UseSandbox { get; set; } = false;

	public bool IsDefault { get; set; } = false;

	public bool Inactive { get; set; } = false;
}
