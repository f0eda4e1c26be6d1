/*
 * Requests a refund of a transaction; Amount and Reason are both nullable.
 */
using Microsoft.AspNetCore.Http;

namespace Syrilix.ERP.Models.Payment
{
    public class PosNetRefundRequest
    {
        public string TransactionId { get; set; }

        public decimal? Amount { get; set; }

        public string? Reason { get; set; }
    }
}
