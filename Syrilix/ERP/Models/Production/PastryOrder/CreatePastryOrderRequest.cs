namespace Syrilix.ERP.Models.Production.PastryOrder;

/// <summary>
/// Request to create a custom pastry confectionery order.
/// </summary>
public class CreatePastryOrderRequest
{
    /// <summary>
    /// The client requesting the pastry order.
    /// </summary>
    public Guid ClientId { get; set; }

    /// <summary>
    /// The scheduled date and time for delivery or pickup.
    /// </summary>
    public DateTime DeliveryDate { get; set; }

    /// <summary>
    /// Whether the order is for delivery (true) or pickup (false).
    /// </summary>
    public bool IsDelivery { get; set; }

    /// <summary>
    /// The address for delivery (if applicable).
    /// </summary>
    public string? DeliveryAddress { get; set; }

    /// <summary>
    /// The order financial details.
    /// </summary>
    public decimal TotalAmount { get; set; }

    /// <summary>
    /// The deposit amount.
    /// </summary>
    public decimal DepositAmount { get; set; }

    /// <summary>
    /// The session payment way identifier.
    /// </summary>
    public Guid? PaymentWayId { get; set; }

    /// <summary>
    /// The list of items/pastries in the order.
    /// </summary>
    public List<CreatePastryOrderItemRequest> Items { get; set; } = [];
}

/// <summary>
/// Represents a pastry item in a new order.
/// </summary>
public class CreatePastryOrderItemRequest
{
    /// <summary>
    /// The product/pastry to order.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// The requested order quantity.
    /// </summary>
    public decimal Quantity { get; set; }

    /// <summary>
    /// Optional custom customization instructions specific to this item.
    /// </summary>
    public string? CustomizationNotes { get; set; }
}
