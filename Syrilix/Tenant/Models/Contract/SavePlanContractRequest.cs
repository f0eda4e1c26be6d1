/*
 * Carries a plan's contract for one app so it can be saved: its version, title and HTML body, plus
 * an active flag. Each validation message is looked up by key in the shared Messages resource.
 */
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Contract;

public class SavePlanContractRequest
{
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_PlanIdRequired")]
    public Guid PlanId { get; set; }

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_AppCodeRequired")]
    [MaxLength(50)]
    public string AppCode { get; set; } = "CRM";

    /// <summary>
    /// Capped at 50 characters, the same cap that TermsVersion has in AcceptContractRequest.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_ContractVersionRequired")]
    [MaxLength(50)]
    public string TermsVersion { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_ContractTitleRequired")]
    [MaxLength(200)]
    public string ContractTitle { get; set; } = string.Empty;

    /// <summary>
    /// Has no length limit, and Required rejects a null, empty or whitespace-only body.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Shared.Messages.Messages), ErrorMessageResourceName = "Validation_ContractHtmlContentRequired")]
    public string ContractBodyHtml { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to true, so a request that omits it marks the contract as active.
    /// </summary>
    public bool IsActive { get; set; } = true;
}
