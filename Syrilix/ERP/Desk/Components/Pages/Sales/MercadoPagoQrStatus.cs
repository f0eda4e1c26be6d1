/*
 * States of a QR payment: waiting, processing, success or error.
 */
namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public enum MercadoPagoQrStatus
{
	Waiting,
	Processing,
	Success,
	Error
}
