/*
 * Returns the stored settings of one payment gateway, including its credentials. AccessToken,
 * ClientSecret and WebhookSecret are marked with SensitiveAttribute.
 */
using Syrilix.Shared.Serialization;
using System;

namespace Syrilix.Tenant.Models.Billing;

public class GetGatewayConfigResponse
{
    public Guid Id { get; set; }

    public string GatewayName { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to Sandbox when not set.
    /// </summary>
    public string Environment { get; set; } = "Sandbox";

    [SensitiveAttribute]
    public string AccessToken { get; set; } = string.Empty;

    public string? PublicKey { get; set; }

    [SensitiveAttribute]
    public string? ClientSecret { get; set; }

    [SensitiveAttribute]
    public string? WebhookSecret { get; set; }

    public bool IsActive { get; set; }

    public DateTime CreatedAt { get; set; }
}
