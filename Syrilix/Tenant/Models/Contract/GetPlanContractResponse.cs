/*
 * Returns the contract attached to a plan for one app: its terms version, title and HTML body, an
 * active flag that defaults to true, and its creation time.
 */
namespace Syrilix.Tenant.Models.Contract;

public class GetPlanContractResponse
{
    public Guid PlanId { get; set; }
    public string PlanName { get; set; } = string.Empty;
    public string AppCode { get; set; } = string.Empty;
    public string TermsVersion { get; set; } = string.Empty;
    public string ContractTitle { get; set; } = string.Empty;
    public string ContractBodyHtml { get; set; } = string.Empty;
    public bool IsActive { get; set; } = true;
    public DateTime CreatedAt { get; set; }
}
