/*
 * States of a card-terminal charge, from creating the order to completion or error.
 */
namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public enum PointStatus
{
	CreatingOrder,
	WaitingCard,
	Processing,
	Completed,
	Error
}
