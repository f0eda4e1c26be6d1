/*
 * Carries only an ExternalPosId, with no validation attributes, for deleting a QR order.
 */
using Microsoft.AspNetCore.Http;

namespace Syrilix.ERP.Models.Payment
{
    public class DeleteMercadoPagoQROrderRequest
    {
        public string ExternalPosId { get; set; }

        public DeleteMercadoPagoQROrderRequest() { }
    }
}
