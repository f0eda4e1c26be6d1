using Syrilix.Shared.Entities;
using System;

namespace Syrilix.Admin.Models.Audit
{
    /// <summary>
    /// Audit trail filter and paging payload. Every filter is optional; Page defaults to 1.
    /// </summary>
    public class GetAuditTrailRequest
    {
        public Guid? UserId { get; set; }
        public string? EntityType { get; set; }
        public string? Action { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string? Search { get; set; }
        /// <summary>
        /// When the caller omits paging, the first page of 50 rows is requested.
        /// </summary>
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 50;
    }

    /// <summary>
    /// Slim user reference for the audit viewer's user-filter dropdown.
    /// </summary>
    public class AuditUserLookup
    {
        /// <summary>
        /// Gets or sets the value of Id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the value of UserName.
        /// </summary>
        public string UserName { get; set; } = string.Empty;
    }
}
