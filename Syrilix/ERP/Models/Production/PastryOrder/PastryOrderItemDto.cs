namespace Syrilix.ERP.Models.Production.PastryOrder;

/// <summary>
/// Represents a pastry item in a pastry order.
/// </summary>
public class PastryOrderItemDto
{
    /// <summary>
    /// Unique identifier of the item.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Product identifier.
    /// </summary>
    public Guid ProductId { get; set; }

    /// <summary>
    /// Product name.
    /// </summary>
    public string ProductName { get; set; } = string.Empty;

    /// <summary>
    /// Requested quantity.
    /// </summary>
    public decimal Quantity { get; set; }

    /// <summary>
    /// Custom notes about the customization.
    /// </summary>
    public string? CustomizationNotes { get; set; }

    /// <summary>
    /// Linked manufacturing order identifier.
    /// </summary>
    public Guid? ProductionOrderId { get; set; }
}
