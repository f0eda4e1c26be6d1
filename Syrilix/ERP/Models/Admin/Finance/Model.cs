/*
 * Request and response shapes for finance screens: a provider's current-account balance summary, a
 * customer payment split across sales, manual cash movements, and paged searches over the cash
 * register, customer accounts and provider accounts. The three search requests inherit paging from
 * PagedRequest and add an optional date range and filters. Each search response describes one
 * movement row, and the cash register and provider rows also carry a running balance.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Admin.Finance;

public class GetProviderCurrentAccountBalanceResponse
{
    public Guid ProviderId { get; set; }
    public string ProviderName { get; set; } = string.Empty;
    public string Cuit { get; set; } = string.Empty;
    public string IvaConditionName { get; set; } = string.Empty;
    public string Phone { get; set; } = string.Empty;
    public decimal TotalBalance { get; set; }
    public decimal TotalPurchases { get; set; }
    public decimal TotalPayments { get; set; }
    public decimal TotalCreditNotes { get; set; }
    public int PendingInvoicesCount { get; set; }
}

public class RegisterCustomerPaymentRequest
{
    public Guid ClientId { get; set; }
    /// <summary>
    /// Each entry assigns an amount to one sale by SaleId; the list starts empty, not null.
    /// </summary>
    public List<InvoiceImputationDto> Imputations { get; set; } = new();
    public decimal TotalAmount { get; set; }
    /// <summary>
    /// Non-nullable enum, so it holds the enum's zero value unless set.
    /// </summary>
    public PaymentMethodCode PaymentMethod { get; set; }
}

public class InvoiceImputationDto
{
    public Guid SaleId { get; set; }
    public decimal AllocatedAmount { get; set; }
}

public class SaveManualCashMovementRequest
{
    /// <summary>
    /// A string type, "Income" by default, the same default as SearchCashRegisterResponse.Type.
    /// </summary>
    public string Type { get; set; } = "Income";
    public string Description { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    /// <summary>
    /// A plain int here, but nullable in the cash register search request and response.
    /// </summary>
    public int PosId { get; set; }
    public string? PosName { get; set; }
}
public class SearchCashRegisterRequest : PagedRequest
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    /// <summary>
    /// Every filter is nullable, so each one can be left unset on its own.
    /// </summary>
    public int? DocType { get; set; }
    public int? PosId { get; set; }
    public Guid? PaymentWayId { get; set; }
    public Guid? CashSessionId { get; set; }
}

public class SearchCashRegisterResponse
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public string Concept { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public decimal RunningBalance { get; set; }
    public string Type { get; set; } = "Income";
    public int? PosId { get; set; }
    public string? PosName { get; set; }
    public Guid? SaleId { get; set; }
    public Guid? TicketId { get; set; }
    public Guid PaymentWayId { get; set; }
    public string PaymentWayName { get; set; } = string.Empty;
    public string? MethodCode { get; set; }
}

public class PaymentWayDto
{
    public Guid Id { get; set; }
    public string PaymentWayName { get; set; } = string.Empty;
    public string? MethodCode { get; set; }
}

public class SearchCustomerAccountRequest : PagedRequest
{
    /// <summary>
    /// ClientId is required as a non-nullable Guid; only the dates are optional.
    /// </summary>
    public Guid ClientId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
}

public class SearchCustomerAccountResponse
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public string Concept { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public decimal Amount { get; set; }
}

public class SearchProviderCurrentAccountRequest : PagedRequest
{
    public Guid ProviderId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    /// <summary>
    /// Movement type and payment status filters are free strings, not enums.
    /// </summary>
    public string? MovementType { get; set; }
    public string? PaymentStatus { get; set; }
}

public class SearchProviderCurrentAccountResponse
{
    public Guid Id { get; set; }
    public DateTime Date { get; set; }
    public string Concept { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public string DocumentNumber { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    /// <summary>
    /// Debit and Credit sit beside Amount, with RunningBalance after each row.
    /// </summary>
    public decimal Debit { get; set; }
    public decimal Credit { get; set; }
    public decimal RunningBalance { get; set; }
    public string? PaymentStatus { get; set; }
    public decimal? PendingAmount { get; set; }
    /// <summary>
    /// Both links are nullable; the row can point to a purchase or a provider payment.
    /// </summary>
    public Guid? PurchaseId { get; set; }
    public Guid? PaymentProviderId { get; set; }
    /// <summary>
    /// These totals and the opening and closing balances are fields of the row type, so every
    /// returned row carries them.
    /// </summary>
    public decimal FilteredTotalPurchases { get; set; }
    public decimal FilteredTotalPayments { get; set; }
    public decimal FilteredTotalCreditNotes { get; set; }
    public decimal OpeningBalance { get; set; }
    public decimal ClosingBalance { get; set; }
    public string AllocationsSummary { get; set; } = string.Empty;
}
