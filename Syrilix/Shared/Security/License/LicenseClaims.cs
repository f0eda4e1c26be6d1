/*
 * Holds the claims carried by a license token and the outcome of checking one.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Shared.Security.License
{
    /// <summary>
    /// Claims payload for JWT license.
    /// </summary>
    public class LicenseClaims
    {
        public Guid TenantId { get; set; }
        public string HardwareId { get; set; } = string.Empty;
        public DateTime Expiration { get; set; }
        /// <summary>
        /// This is an int, while LicenseValidationResult.Modules is a LicenseModule, so moving the
        /// value between the two needs a conversion.
        /// </summary>
        public int Modules { get; set; }
        /// <summary>
        /// Values are typed as object, so readers must cast each flag to the type they expect.
        /// </summary>
        public Dictionary<string, object> FeatureFlags { get; set; } = new();
    }

    /// <summary>
    /// Result of license validation.
    /// </summary>
    public class LicenseValidationResult
    {
        public bool IsValid { get; set; }
        public string? ErrorMessage { get; set; }
        public string? HardwareIdForDisplay { get; set; }
        public DateTime? Expiration { get; set; }
        public LicenseModule Modules { get; set; }
    }
}
