/*
 * Reports, for one tenant and app, whether the contract is accepted, which version the plan
 * requires, and which version was accepted and when.
 */
using System;

namespace Syrilix.Tenant.Models.Contract;

public class GetTenantAppContractStatusResponse
{
    public Guid TenantId { get; set; }
    public string AppCode { get; set; } = string.Empty;
    public string Status { get; set; } = "Pending"; // Accepted or Pending
    public string CurrentRequiredVersion { get; set; } = string.Empty; // La versión exigida por el plan
    /// <summary>
    /// Computed, never stored: any Status other than Accepted, in any letter case, needs
    /// acceptance. For example, Pending gives true and accepted gives false.
    /// </summary>
    public bool RequiresAcceptance => !string.Equals(Status, "Accepted", StringComparison.OrdinalIgnoreCase);
    
    public string? AcceptedVersion { get; set; }
    public DateTime? AcceptedAt { get; set; }

    public string? ContractTitle { get; set; }
    public string? ContractBodyHtml { get; set; }

    public Guid? PlanId { get; set; }
    public string? PlanName { get; set; }
}
