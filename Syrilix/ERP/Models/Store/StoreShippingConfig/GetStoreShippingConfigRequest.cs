using System;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store.StoreShippingConfig
{
    /// <summary>
    /// Request to fetch shipping settings.
    /// </summary>
    public class GetStoreShippingConfigRequest
    {
        /// <summary>
        /// Optional company identifier.
        /// </summary>
        public Guid? CompanyId { get; set; }
    }
}
