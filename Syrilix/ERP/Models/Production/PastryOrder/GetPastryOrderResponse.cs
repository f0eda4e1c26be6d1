/*
 * Returns a pastry order with its number, client, delivery date, delivery flag and optional
 * address, total and deposit amounts, and its item lines.
 */
namespace Syrilix.ERP.Models.Production.PastryOrder;

public class GetPastryOrderResponse
{
    public string OrderNumber { get; set; } = string.Empty;

    public Guid ClientId { get; set; }

    public DateTime DeliveryDate { get; set; }

    public bool IsDelivery { get; set; }

    public string? DeliveryAddress { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal DepositAmount { get; set; }

    public List<PastryOrderItemDto> Items { get; set; } = [];
}
