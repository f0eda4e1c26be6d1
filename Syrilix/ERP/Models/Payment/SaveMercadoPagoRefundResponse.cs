/*
 * Result of a MercadoPago refund: its id, amount, status and creation date, or an error message.
 */
using System;

namespace Syrilix.ERP.Models.Payment;

public class SaveMercadoPagoRefundResponse
{
    public bool Success { get; set; }
    /// <summary>
    /// A non-nullable long, so the id is 0 when it is not set.
    /// </summary>
    public long RefundId { get; set; }
    public decimal Amount { get; set; }
    public string? Status { get; set; }
    public DateTime? DateCreated { get; set; }
    public string? ErrorMessage { get; set; }
}
