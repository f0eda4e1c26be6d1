/*
 * Carries what is needed to start a subscription checkout for a tenant: the plan, app code,
 * billing cycle, payer email and the evidence of terms acceptance. Each validation message is
 * looked up by key in the shared Messages resource, so a key renamed there no longer resolves at
 * validation time.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Billing;

/// <summary>
/// Request to create a MercadoPago subscription checkout for an ERP tenant.
/// Returns a checkout URL that the tenant user can use to authorise the payment.
/// </summary>
public class CreateSubscriptionCheckoutRequest
{
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_TenantIdRequired")]
    public Guid TenantId { get; set; }

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_PlanIdRequired")]
    public Guid PlanId { get; set; }

    /// <summary>
    /// Defaults to CRM when the caller omits it, and MaxLength caps it at 50 characters.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_AppCodeRequired")]
    [MaxLength(50)]
    public string AppCode { get; set; } = "CRM";

    /// <summary>
    /// Defaults to Monthly and is capped at 20 characters; nothing here checks it against a fixed
    /// list.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_BillingCycleRequired")]
    [MaxLength(20)]
    public string BillingCycle { get; set; } = "Monthly";

    /// <summary>
    /// Required rejects a null, empty or whitespace-only value, and EmailAddress checks only the
    /// format.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_PayerEmailRequired")]
    [EmailAddress(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_EmailInvalid")]
    public string PayerEmail { get; set; } = string.Empty;

    public string? BackUrl { get; set; }

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_AcceptTermsRequired")]
    public bool TermsAccepted { get; set; }

    /// <summary>
    /// TermsVersion, ContractText, ClientIp and HardwareId have no validation attributes, so any of
    /// them may arrive null.
    /// </summary>
    public string? TermsVersion { get; set; }

    public string? ContractText { get; set; }

    public string? ClientIp { get; set; }
    public string? HardwareId { get; set; }
}
