namespace Syrilix.ERP.Models.Production.ProductionOrder;

/// <summary>
/// Represents the response for a single production order query.
/// </summary>
public class GetProductionOrderResponse
{
    /// <summary>
    /// The unique identifier of the production order.
    /// </summary>
    public Guid OrderId { get; set; }

    /// <summary>
    /// The unique business number of the production order.
    /// </summary>
    public string OrderNumber { get; set; } = string.Empty;

    /// <summary>
    /// The formula (recipe) identifier (if specified).
    /// </summary>
    public Guid? FormulaId { get; set; }
    
    /// <summary>
    /// The formula name.
    /// </summary>
    public string? FormulaName { get; set; }

    /// <summary>
    /// The BOM identifier (if ordered via BOM).
    /// </summary>
    public Guid? BomId { get; set; }
    
    /// <summary>
    /// The BOM name.
    /// </summary>
    public string? BomName { get; set; }

    /// <summary>
    /// The routing template identifier (if specified).
    /// </summary>
    public Guid? RoutingId { get; set; }

    /// <summary>
    /// The routing name.
    /// </summary>
    public string? RoutingName { get; set; }

    /// <summary>
    /// The product identifier to be manufactured.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The name of the product being manufactured.
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// The product measurement unit.
    /// </summary>
    public string Unit { get; set; } = string.Empty;

    /// <summary>
    /// The planned quantity to produce.
    /// </summary>
    public decimal QuantityToProduce { get; set; }

    /// <summary>
    /// The actual quantity produced.
    /// </summary>
    public decimal QuantityProduced { get; set; }

    /// <summary>
    /// The destination warehouse identifier.
    /// </summary>
    public Guid WarehouseId { get; set; }

    /// <summary>
    /// The warehouse name.
    /// </summary>
    public string WarehouseName { get; set; } = string.Empty;

    /// <summary>
    /// The order creation date.
    /// </summary>
    public DateTime OrderDate { get; set; }

    /// <summary>
    /// The scheduled start date.
    /// </summary>
    public DateTime? ScheduledStartDate { get; set; }

    /// <summary>
    /// The effective start date.
    /// </summary>
    public DateTime? ActualStartDate { get; set; }

    /// <summary>
    /// The completion date.
    /// </summary>
    public DateTime? CompletionDate { get; set; }

    /// <summary>
    /// The order status code.
    /// </summary>
    public string StatusCode { get; set; } = string.Empty;

    /// <summary>
    /// The order status name.
    /// </summary>
    public string StatusName { get; set; } = string.Empty;

    /// <summary>
    /// The production strategy code.
    /// </summary>
    public string StrategyCode { get; set; } = string.Empty;

    /// <summary>
    /// The production strategy name.
    /// </summary>
    public string StrategyName { get; set; } = string.Empty;

    /// <summary>
    /// The planned duration in minutes.
    /// </summary>
    public decimal PlannedDurationMinutes { get; set; }

    /// <summary>
    /// The actual duration in minutes.
    /// </summary>
    public decimal ActualDurationMinutes { get; set; }

    /// <summary>
    /// The user identifier responsible for the order.
    /// </summary>
    public Guid? UserId { get; set; }
    
    /// <summary>
    /// The user name responsible for the order.
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// Order observations.
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// The actual total cost of material consumption.
    /// </summary>
    public decimal ActualCost { get; set; }

    /// <summary>
    /// The lot number generated for the produced product.
    /// </summary>
    public string? LotNumber { get; set; }

    /// <summary>
    /// The optimistic concurrency token.
    /// </summary>
    public uint RowVersion { get; set; }

    /// <summary>
    /// The list of consumed items/materials.
    /// </summary>
    public List<ProductionOrderItemDto> Items { get; set; } = [];

    /// <summary>
    /// The list of executed manufacturing operations.
    /// </summary>
    public List<ProductionOrderOperationDto> Operations { get; set; } = [];

    /// <summary>
    /// The audit trail logs of the order.
    /// </summary>
    public List<ProductionOrderLogDto> Logs { get; set; } = [];
}

/// <summary>
/// Detail standard line of the record of ERP_PRODUCTION_ORDER_OPERATIONS.
/// </summary>
public class ProductionOrderOperationDto
{
    /// <summary>
    /// Operation unique ID.
    /// </summary>
    public Guid OperationId { get; set; }

    /// <summary>
    /// Operation sequence number.
    /// </summary>
    public int Sequence { get; set; }

    /// <summary>
    /// Operation name.
    /// </summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>
    /// Assigned work center identifier.
    /// </summary>
    public Guid? WorkCenterId { get; set; }

    /// <summary>
    /// Workstation name.
    /// </summary>
    public string? WorkCenterName { get; set; }

    /// <summary>
    /// Responsible operator identifier.
    /// </summary>
    public Guid? UserId { get; set; }

    /// <summary>
    /// Operator name.
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// Operation status code.
    /// </summary>
    public string StatusCode { get; set; } = string.Empty;

    /// <summary>
    /// The planned duration in minutes.
    /// </summary>
    public decimal PlannedDurationMinutes { get; set; }

    /// <summary>
    /// The actual duration in minutes.
    /// </summary>
    public decimal ActualDurationMinutes { get; set; }

    /// <summary>
    /// Actual start date and time.
    /// </summary>
    public DateTime? StartedAt { get; set; }

    /// <summary>
    /// Actual completion date and time.
    /// </summary>
    public DateTime? CompletedAt { get; set; }

    /// <summary>
    /// Observations.
    /// </summary>
    public string? Notes { get; set; }
}

/// <summary>
/// Detail standard line of the record of ERP_PRODUCTION_ORDER_ITEMS.
/// </summary>
public class ProductionOrderItemDto
{
    /// <summary>
    /// Item unique ID.
    /// </summary>
    public Guid ItemId { get; set; }

    /// <summary>
    /// Product required identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// Product name.
    /// </summary>
    public string? ProductName { get; set; }

    /// <summary>
    /// The required quantity.
    /// </summary>
    public decimal RequiredQuantity { get; set; }

    /// <summary>
    /// The actual quantity consumed.
    /// </summary>
    public decimal ActualQuantity { get; set; }

    /// <summary>
    /// The unit cost.
    /// </summary>
    public decimal UnitCost { get; set; }

    /// <summary>
    /// Determines whether the material stock has been deducted.
    /// </summary>
    public bool IsConsumed { get; set; }

    /// <summary>
    /// Linked derived production order identifier for sub-assemblies.
    /// </summary>
    public Guid? SubOrderId { get; set; }

    /// <summary>
    /// Measurement unit.
    /// </summary>
    public string? Unit { get; set; }
}

/// <summary>
/// Represents the response for a production order operation execution.
/// </summary>
public class ProductionOrderOperationResultResponse
{
    /// <summary>
    /// The unique identifier of the operation.
    /// </summary>
    public Guid OperationId { get; set; }

    /// <summary>
    /// The operation status code.
    /// </summary>
    public string StatusCode { get; set; } = string.Empty;

    /// <summary>
    /// The actual start date and time.
    /// </summary>
    public DateTime? StartedAt { get; set; }

    /// <summary>
    /// The actual completion date and time.
    /// </summary>
    public DateTime? CompletedAt { get; set; }

    /// <summary>
    /// The actual duration in minutes.
    /// </summary>
    public decimal ActualDurationMinutes { get; set; }
}
