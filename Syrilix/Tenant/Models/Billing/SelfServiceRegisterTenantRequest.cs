/*
 * Self-service sign-up payload gathering company data, plan and terms acceptance, and the owner's
 * credentials in one request, validated through DataAnnotations. Required messages come from the
 * Messages resources, and AppCode and BillingCycle start at "CRM" and "Monthly". CompanyName,
 * Slug, AdminFullName, AdminEmail and AdminPassword default to empty strings, which Required
 * rejects, so these must be supplied.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Billing;

public class SelfServiceRegisterTenantRequest
{
    // Datos de la Empresa / Tenant
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_CompanyNameRequired))]
    [MaxLength(100)]
    public string CompanyName { get; set; } = string.Empty;

    /// <summary>
    /// The slug takes only lowercase letters, digits and hyphens, up to 63 characters: "shop-24"
    /// passes, "Shop_24" fails. Its pattern error is an inline Spanish literal rather than a
    /// Messages resource.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_SubdomainSlugRequired))]
    [MaxLength(63)]
    [RegularExpression(@"^[a-z0-9-]+$", ErrorMessage = "El slug solo puede contener letras minúsculas, números y guiones.")]
    public string Slug { get; set; } = string.Empty;

    [MaxLength(50)]
    public string? Phone { get; set; }

    [MaxLength(50)]
    public string? TaxId { get; set; } // CUIT/DNI

    [MaxLength(200)]
    public string? LegalName { get; set; } // Razón Social

    [MaxLength(50)]
    public string? TaxCondition { get; set; } // Resp. Inscripto / Monotributista

    /// <summary>
    /// BillingAddress, TermsVersion, ContractText, ClientIp and HardwareId carry no length or
    /// format attributes, so any length is accepted here.
    /// </summary>
    public string? BillingAddress { get; set; } // Domicilio Fiscal Completo

    // Plan y Término de Servicios
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_SubscriptionPlanRequired))]
    public Guid PlanId { get; set; }

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_AcceptContractTermsRequired))]
    public bool TermsAccepted { get; set; }

    public string? TermsVersion { get; set; }

    public string? ContractText { get; set; }

    public string? ClientIp { get; set; }
    public string? HardwareId { get; set; }

    // Administrador / Dueño
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_AdminOwnerNameRequired))]
    [MaxLength(150)]
    public string AdminFullName { get; set; } = string.Empty;

    /// <summary>
    /// EmailAddress treats a null value as valid, so Required is what rejects a missing address;
    /// the format check then applies to any supplied text.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_AccessEmailRequired))]
    [EmailAddress(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_EmailInvalid))]
    [MaxLength(255)]
    public string AdminEmail { get; set; } = string.Empty;

    /// <summary>
    /// MinLength counts characters, so "abc12345" (8) passes and "abc1234" (7) fails. There is no
    /// maximum length, and the field is marked [Sensitive].
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordRequired))]
    [MinLength(8, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_PasswordMinLength))]
    [Sensitive]
    public string AdminPassword { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_AppCodeRequired))]
    [MaxLength(50)]
    public string AppCode { get; set; } = "CRM";

    [Required(ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = nameof(Messages.Validation_BillingCycleRequired))]
    [MaxLength(20)]
    public string BillingCycle { get; set; } = "Monthly";
}
