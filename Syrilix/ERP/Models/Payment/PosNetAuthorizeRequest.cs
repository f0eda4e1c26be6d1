/*
 * Carries an authorization request: amount, card data, installments, payment method and plan
 * codes, and an external reference.
 */
using Microsoft.AspNetCore.Http;

namespace Syrilix.ERP.Models.Payment
{
    public class PosNetAuthorizeRequest
    {
        public decimal Amount { get; set; }

        public string CardNumber { get; set; }

        public string CardExpirationDate { get; set; }

        public string CardSecurityCode { get; set; }

        public string CardholderName { get; set; }

        /// <summary>
        /// Installments defaults to 1, so an omitted value means a single payment.
        /// </summary>
        public int Installments { get; set; } = 1;

        public string Description { get; set; }

        public string PaymentMethodType { get; set; }

        public string PaymentMethodCode { get; set; }

        public string CardBrandProduct { get; set; }

        public string BankAccountType { get; set; }

        public string PaymentPlanId { get; set; }

        public string PaymentType { get; set; }

        public string SubnetAcquirerId { get; set; }

        /// <summary>
        /// ExternalReference defaults to empty, while the other string properties default to null.
        /// </summary>
        public string ExternalReference { get; set; } = string.Empty;

        public PosNetAuthorizeRequest() { }
    }
}
