/*
 * Lists a pastry order by id and number with its client name, delivery date, total, deposit and a
 * status code string.
 */
namespace Syrilix.ERP.Models.Production.PastryOrder;

public class PastryOrderSummaryDto
{
    public Guid OrderId { get; set; }

    public string OrderNumber { get; set; } = string.Empty;

    public string? ClientName { get; set; }

    public DateTime DeliveryDate { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal DepositAmount { get; set; }

    public string StatusCode { get; set; } = string.Empty;
}
