/*
 * Reports completion of an order: the quantity actually produced, optional lot and date data, the
 * acting user, and an IsFinal flag.
 */
namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class CompleteProductionOrderRequest
{
    public Guid OrderId { get; set; }
    public decimal ActualQuantityProduced { get; set; }
    public string? LotNumber { get; set; }
    public DateTime? ManufactureDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public Guid UserId { get; set; }
    public bool IsFinal { get; set; }
}
