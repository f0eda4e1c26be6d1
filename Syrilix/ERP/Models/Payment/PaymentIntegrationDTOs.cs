/*
 * Input for saving a payment provider integration, checked with data annotations whose error texts
 * come from the shared Messages resource. Name, Provider, BaseUrl and AccessToken are required and
 * have length limits, except AccessToken, which has no length limit. PublicKey, MerchantId and
 * WebhookSecret are optional. Channel, UseSandbox and the other flags fall back to their defaults
 * when left unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Payment;


public class SavePaymentIntegrationRequest
{
    public Guid? Id { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_NameRequired))]
    [MaxLength(100, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_NameMaxLength))]
    public string Name { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_ProviderRequired))]
    [MaxLength(50, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_ProviderMaxLength))]
    public string Provider { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to "InStore" when the caller does not set it.
    /// </summary>
    public string Channel { get; set; } = "InStore"; // Por defecto para QR/Point

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_BaseUrlRequired))]
    [MaxLength(500, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_UrlMaxLength))]
    public string BaseUrl { get; set; } = string.Empty;

    /// <summary>
    /// RequiredAttribute in its default mode rejects null, empty and whitespace-only strings, so
    /// the empty initial value fails validation.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_AccessTokenOrApiKeyRequired))]
    [Sensitive]
    public string AccessToken { get; set; } = string.Empty;

    /// <summary>
    /// Has no validation attributes, so any value, including null, passes.
    /// </summary>
    public string? PublicKey { get; set; }

    /// <summary>
    /// MaxLength treats null as valid, so the merchant id may be left out and only values longer
    /// than 100 characters fail.
    /// </summary>
    [MaxLength(100, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_MerchantIdMaxLength))]
    public string? MerchantId { get; set; }

    /// <summary>
    /// Defaults to true, so a request that does not set this flag is in sandbox mode.
    /// </summary>
    public bool UseSandbox { get; set; } = true;
    
    [Sensitive]
    public string? WebhookSecret { get; set; }

    public bool IsDefault { get; set; }

    public bool Inactive { get; set; }
}
