/*
 * Holds one product line of a ticket: the ticket and product IDs, quantity, price, a sequence
 * number, promotion data and the net, IVA and total amounts.
 */
using System;

namespace Syrilix.ERP.Models.Ticket;

public class TicketProductModel
{
    public Guid TicketId { get; set; }

    public Guid ProductId { get; set; }

    public decimal Quantity { get; set; }

    public decimal Price { get; set; }

    public int Seq { get; set; }

    public bool IsPromotion { get; set; }

    public string? PromotionName { get; set; }

    public decimal PromoDiscountAmount { get; set; }

    public decimal NetAmount { get; set; }

    public decimal Iva { get; set; }

    public decimal Total { get; set; }
}
