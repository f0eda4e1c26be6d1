using System;
using System.Collections.Generic;

namespace Syrilix.Tenant.Models.Integration;

/// <summary>
/// Returns the list of app codes the Tenant is currently licensed for.
/// The Community uses this to decide whether to show the 'Tenant App' card,
/// without requiring the user to visit the ERP login page.
/// </summary>
public class TenantLicensedAppsDto
{
    /// <summary>
    /// HasActiveErpOrCrm uses exact, case-sensitive matching, so "erp" does not count. Assigning
    /// null to LicensedAppCodes makes that property throw.
    /// </summary>
    public Guid TenantId { get; set; }
    /// <summary>Active | Suspended | Cancelled | PendingOnboarding | PendingPayment | PastDue | ...</summary>
    public string TenantStatus { get; set; } = string.Empty;
    /// <summary>
    /// App codes where the tenant has an active subscription for this tenant.
    /// Examples: ["ERP", "CRM"] | ["CRM"] | [] (empty if suspended or cancelled).
    /// </summary>
    public List<string> LicensedAppCodes { get; set; } = [];
    /// <summary>
    /// Quick helper: true if the licensed app codes include ERP or CRM.
    /// </summary>
    public bool HasActiveErpOrCrm => LicensedAppCodes.Contains("ERP") || LicensedAppCodes.Contains("CRM");
}
