/*
 * Holds only the TransactionId of the transaction to look up.
 */
using Microsoft.AspNetCore.Http;

namespace Syrilix.ERP.Models.Payment
{
    public class PosNetGetTransactionRequest
    {
        public string TransactionId { get; set; }
    }
}
