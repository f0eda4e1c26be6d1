/*
 * Describes license state (expiry flag, optional expiration date, plan type, active feature names)
 * and wraps a token string marked with the Sensitive attribute.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.System;

public class LicenseStatusDto
{
    public bool IsExpired { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string? PlanType { get; set; }
    public List<string> ActiveFeatures { get; set; } = new();
}

public class LicenseTokenResponse
{
    [Syrilix.Shared.Serialization.Sensitive]
    public string Token { get; set; } = string.Empty;
}
