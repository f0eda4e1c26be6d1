/*
 * Records a user's acceptance of an app contract: which terms version and which full text were
 * accepted, with an optional client IP and hardware id as evidence.
 */
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Contract;

public class AcceptContractRequest
{
    /// <summary>
    /// TenantId, UserId and PlanId are nullable and have no Required attribute, so a request may
    /// omit any of them.
    /// </summary>
    public Guid? TenantId { get; set; }

    public Guid? UserId { get; set; }

    public Guid? PlanId { get; set; } 

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_AppCodeRequired")]
    [MaxLength(50)]
    public string AppCode { get; set; } = "CRM";

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_AcceptedTermsVersionRequired")]
    [MaxLength(50)]
    public string TermsVersion { get; set; } = string.Empty;

    /// <summary>
    /// Has no length limit, unlike the other validated strings.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_ContractFullTextRequired")]
    public string ContractText { get; set; } = string.Empty;

    [MaxLength(100)]
    public string? ClientIp { get; set; }

    [MaxLength(200)]
    public string? HardwareId { get; set; }
}
