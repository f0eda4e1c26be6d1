namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company quota usage and limit status.
    /// </summary>
    public class CompanyQuotaResponse
    {
        /// <summary>
        /// Current company count.
        /// </summary>
        public int CurrentCount { get; set; }

        /// <summary>
        /// Active company count, same as CurrentCount.
        /// </summary>
        public int ActiveCount => CurrentCount;

        /// <summary>
        /// Maximum allowed quota. Zero means unlimited.
        /// </summary>
        public int MaxAllowed { get; set; }

        /// <summary>
        /// Whether the tenant already reached or exceeded max quota.
        /// </summary>
        public bool QuotaExceeded => MaxAllowed > 0 && CurrentCount >= MaxAllowed;

        /// <summary>
        /// Whether the tenant has an unlimited company quota.
        /// </summary>
        public bool IsUnlimited => MaxAllowed <= 0;

        /// <summary>
        /// Alias of QuotaExceeded.
        /// </summary>
        public bool IsLimitReached => QuotaExceeded;
    }
}
