/*
 * Request and response for a direct MercadoPago card payment. The request nests payer identity and
 * card token objects, each with a type and number identification pair. The response reports the
 * provider's payment id, status, amounts and dates, or an error message and code.
 */
using System;

namespace Syrilix.ERP.Models.Payment;

public class SaveMercadoPagoPaymentRequest
{
    public decimal Amount { get; set; }
    public string? Description { get; set; }
    public string? ExternalReference { get; set; }
    public string? PaymentMethodId { get; set; }
    /// <summary>
    /// Sits beside Payer.Email, so a request can carry the email in either place.
    /// </summary>
    public string? PayerEmail { get; set; }
    
    public MercadoPagoPayer? Payer { get; set; }
    public MercadoPagoCard? Card { get; set; }
    
    /// <summary>
    /// Defaults to 1 when the caller does not set it.
    /// </summary>
    public int Installments { get; set; } = 1;
    public string? StatementDescriptor { get; set; }
}

public class MercadoPagoPayer
{
    public string? Email { get; set; }
    public MercadoPagoIdentification? Identification { get; set; }
    public string? Name { get; set; }
    public string? Surname { get; set; }
}

public class MercadoPagoIdentification
{
    public string? Type { get; set; }
    public string? Number { get; set; }
}

public class MercadoPagoCard
{
    public string? Token { get; set; }
    public string? CardholderName { get; set; }
    public MercadoPagoCardholderIdentification? CardholderIdentification { get; set; }
}

public class MercadoPagoCardholderIdentification
{
    public string? Type { get; set; }
    public string? Number { get; set; }
}

public class SaveMercadoPagoPaymentResponse
{
    public bool Success { get; set; }
    /// <summary>
    /// Nullable, so the response can leave the payment id empty, for example when the payment
    /// failed.
    /// </summary>
    public long? PaymentId { get; set; }
    public string? Status { get; set; }
    public string? StatusDetail { get; set; }
    public decimal TransactionAmount { get; set; }
    public string? PaymentMethodId { get; set; }
    public string? PaymentTypeId { get; set; }
    public DateTime? DateCreated { get; set; }
    public DateTime? DateApproved { get; set; }
    public string? ErrorMessage { get; set; }
    public int? ErrorCode { get; set; }
}
