/*
 * Paged search for purchase invoices, filtered by provider, invoice date range, text, status code
 * and payment status.
 */
using System;
using Syrilix.Shared.Models;
namespace Syrilix.ERP.Models.Admin.Purchase;
public class SearchPurchaseRequest : PagedRequest
{
    public Guid? ProviderId { get; init; }
    public DateTime? FromInvoiceDt { get; init; }
    public DateTime? ToInvoiceDt { get; init; }
    public string? SearchText { get; init; }
    public string? StatusCode { get; init; }
    public int? PaymentStatus { get; init; }
}
