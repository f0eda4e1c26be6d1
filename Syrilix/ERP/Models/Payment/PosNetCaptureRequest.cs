/*
 * Names the transaction to capture; a null Amount leaves the amount unspecified.
 */
using Microsoft.AspNetCore.Http;

namespace Syrilix.ERP.Models.Payment
{
    public class PosNetCaptureRequest
    {
        public string TransactionId { get; set; }

        public decimal? Amount { get; set; }
    }
}
