/*
 * Models for terms-and-conditions templates: a save request validated against resource messages,
 * its id response, a paged search filter and the list item that is returned.
 */
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using System.ComponentModel.DataAnnotations;

namespace Syrilix.Tenant.Models.Terms;

public class SaveTermsTemplateRequest
{
    public Guid? Id { get; set; }
    public Guid? SubscriptionPlanId { get; set; }

    /// <summary>
    /// The validation errors for TermsVersion, AppCode and TermsContent take their text from
    /// resource keys in Messages, not from literal strings.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_TermsVersionRequired")]
    [MaxLength(50)]
    public string TermsVersion { get; set; } = string.Empty;

    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_AppCodeRequired")]
    [MaxLength(50)]
    public string AppCode { get; set; } = string.Empty;

    /// <summary>
    /// Required but without a length cap, unlike the version and the app code, which each allow 50
    /// characters.
    /// </summary>
    [Required(ErrorMessageResourceType = typeof(Messages),
              ErrorMessageResourceName = "Validation_ContractContentRequired")]
    public string TermsContent { get; set; } = string.Empty;

    /// <summary>
    /// Defaults to true, so a saved template is active unless the caller turns it off.
    /// </summary>
    public bool IsActive { get; set; } = true;
}

public class SaveTermsTemplateResponse
{
    public Guid EntityId { get; set; }
}

public class SearchTermsTemplateRequest : PagedRequest
{
    public string? AppCode { get; set; }
    public Guid? SubscriptionPlanId { get; set; }
    public bool? IsActive { get; set; }
}

public class TermsTemplateItem
{
    public Guid Id { get; set; }
    public Guid? SubscriptionPlanId { get; set; }
    public string TermsVersion { get; set; } = string.Empty;
    public string AppCode { get; set; } = string.Empty;
    public string SubscriptionPlanName { get; set; } = string.Empty;
    public string TermsContent { get; set; } = string.Empty;
    public bool IsActive { get; set; }
    public DateTime CreatedAt { get; set; }
}
