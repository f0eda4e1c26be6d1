/*
 * Defines the request and response shapes for store customer authentication: login, registration,
 * activation request and completion, forgot and reset password, plus the auth result. Validation
 * lives only in data annotations, most of which take localized error text from the shared Messages
 * resource. Passwords, tokens and codes are tagged with the Sensitive attribute. The models hold
 * no logic; property defaults fill in any field a caller omits.
 */
using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Store;

public class StoreLoginRequest
{
    /// <summary>
    /// One string carries either kind of identifier, and nothing here tells them apart. Required
    /// only rejects null, empty or whitespace-only values.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailOrCuitRequired))]
    public string Identifier { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordRequired))]
    [Sensitive]
    public string Password { get; set; } = string.Empty;
}

public class StoreRegisterRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_NameRequired))]
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Optional and unvalidated, unlike Email, so registration does not depend on it.
    /// </summary>
    public string? CuitOrCuil { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailRequired))]
    [EmailAddress(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailInvalid))]
    public string Email { get; set; } = string.Empty;

    /// <summary>
    /// Registration accepts passwords of six characters or more.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordRequired))]
    [MinLength(6, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordMinLength))]
    [Sensitive]
    public string Password { get; set; } = string.Empty;

    public string? Phone { get; set; }
    public string? Address { get; set; }
    public Guid? CityId { get; set; }
    public Guid? StateId { get; set; }
    public string? Zip { get; set; }
}

public class StoreRequestActivationRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailOrCuitRequired))]
    public string Identifier { get; set; } = string.Empty;
}

public class StoreCompleteActivationRequest
{
    /// <summary>
    /// Uses the framework's default Required message rather than a Messages resource.
    /// </summary>
    [Required]
    [Sensitive]
    public string Token { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordRequired))]
    [MinLength(6, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordMinLength))]
    [Sensitive]
    public string NewPassword { get; set; } = string.Empty;
}

public class StoreForgotPasswordRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailOrCuitRequired))]
    public string Identifier { get; set; } = string.Empty;
    public string? ClientUrl { get; set; }
    /// <summary>
    /// Free text with no annotation limiting its values; the response's DeliveryMode defaults to
    /// Link when the issuer leaves it unset.
    /// </summary>
    public string? DeliveryMode { get; set; }
}

public class StoreForgotPasswordResponse
{
    public string DeliveryMode { get; set; } = "Link";
    public string? MaskedEmail { get; set; }
}

public class StoreResetPasswordRequest
{
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailOrCuitRequired))]
    public string Identifier { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_VerificationCodeOrTokenRequired))]
    [Sensitive]
    public string TokenOrCode { get; set; } = string.Empty;

    /// <summary>
    /// Reset requires at least eight characters.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordRequired))]
    [MinLength(8, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordMinLength))]
    [Sensitive]
    public string NewPassword { get; set; } = string.Empty;
}

public class StoreAuthResponse
{
    [Sensitive]
    public string Token { get; set; } = string.Empty;

    public DateTime ExpiresAt { get; set; }
    /// <summary>
    /// Initialized so that a response built without a profile still has a non-null Customer.
    /// </summary>
    public StoreCustomerProfile Customer { get; set; } = new();
    public bool RequiresTwoFactor { get; set; }

    [Sensitive]
    public string? TwoFactorSessionToken { get; set; }

    /// <summary>
    /// Defaults to Email when the issuer leaves it unset.
    /// </summary>
    public string TwoFactorMethod { get; set; } = "Email";
    public string? MaskedEmail { get; set; }
}
