using System;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store.StoreSetting
{
    /// <summary>
    /// Request to fetch store settings.
    /// </summary>
    public class GetStoreSettingRequest
    {
        /// <summary>
        /// Optional company identifier.
        /// </summary>
        public Guid? CompanyId { get; set; }
    }
}
