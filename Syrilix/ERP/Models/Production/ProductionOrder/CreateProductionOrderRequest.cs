/*
 * Input for creating an order: a strategy code that defaults to Standard, optional formula, BOM
 * and routing ids, the warehouse, the quantity, an optional start date and notes.
 */
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Models.Production.ProductionOrder;

public class CreateProductionOrderRequest
{
    public string StrategyCode { get; set; } = "Standard";
    public Guid? FormulaId { get; set; }
    public Guid? BomId { get; set; }
    public Guid? RoutingId { get; set; }

    /// <summary>
    /// DataAnnotations validation rejects zero and negative quantities, and the 0.0001 lower bound
    /// still admits fractional amounts.
    /// </summary>
    [Range(0.0001, double.MaxValue, ErrorMessageResourceType = typeof(Messages), ErrorMessageResourceName = "Validation_ProductionQuantityMustBePositive")]
    public decimal QuantityToProduce { get; set; }

    public Guid WarehouseId { get; set; }

    public DateTime? ScheduledStartDate { get; set; }
    public string? Notes { get; set; }
    public Guid? UserId { get; set; }
}
