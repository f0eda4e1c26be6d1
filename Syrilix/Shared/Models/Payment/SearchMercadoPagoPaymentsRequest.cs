/*
 * Describes a filtered, paged query over MercadoPago payments and the read-only rows it returns,
 * each of which may carry a local point-of-sale reference.
 */
using System;

namespace Syrilix.Shared.Models.Payment
{
    /// <summary>
    /// Paging members come from PagedRequest, and the date range and status are each optional.
    /// </summary>
    public class SearchMercadoPagoPaymentsRequest : PagedRequest
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string? Status { get; set; }
    }

    public class MercadoPagoPaymentItem
    {
        /// <summary>
        /// Members are init-only, so a row is filled in an object initializer and cannot be changed
        /// afterwards.
        /// </summary>
        public long PaymentId { get; init; }                    // ID of MercadoPago
        public string ExternalReference { get; init; } = string.Empty; // Our internal reference
        public decimal TotalAmount { get; init; }
        public string Status { get; init; } = string.Empty;     // approved, pending, etc.
        public DateTime DateCreated { get; init; }
        public string PayerEmail { get; init; } = string.Empty;
        public string PaymentMethodId { get; init; } = string.Empty;

        // Cross-reference enrichment to local POS table
        public int? PosId { get; init; }
        public string? PosName { get; init; }
    }
}
