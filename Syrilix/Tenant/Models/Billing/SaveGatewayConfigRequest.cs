/*
 * Payment gateway settings for create or update: Id is nullable, GatewayName defaults to
 * "MercadoPago", Environment to "Sandbox" and IsActive to true. Required fields report localized
 * text from the Messages resources, and AccessToken, ClientSecret and WebhookSecret are marked
 * [Sensitive].
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;

#nullable enable

namespace Syrilix.Tenant.Models.Billing;

public class SaveGatewayConfigRequest
{
    public Guid? Id { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_GatewayNameRequired))]
    [MaxLength(50)]
    public string GatewayName { get; set; } = "MercadoPago";

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_GatewayEnvironmentRequired))]
    [MaxLength(20)]
    public string Environment { get; set; } = "Sandbox";

    /// <summary>
    /// Required rejects null, empty and whitespace strings, so the empty default fails validation
    /// until a token is supplied.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PrivateAccessTokenRequired))]
    [MaxLength(500)]
    [Sensitive]
    public string AccessToken { get; set; } = string.Empty;

    [MaxLength(255)]
    public string? PublicKey { get; set; }

    [MaxLength(255)]
    [Sensitive]
    public string? ClientSecret { get; set; }

    [MaxLength(255)]
    [Sensitive]
    public string? WebhookSecret { get; set; }

    public bool IsActive { get; set; } = true;
}
