/*
 * Reports the outcome of a delete; ErrorMessage stays null unless assigned.
 */
namespace Syrilix.ERP.Models.Payment;

public class DeleteMercadoPagoQROrderResponse
{
	public bool Success { get; set; }

	public string? ErrorMessage { get; set; }

	public DeleteMercadoPagoQROrderResponse() { }
}
