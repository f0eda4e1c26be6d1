namespace Syrilix.ERP.Models.Manufacturing.Bom;

/// <summary>
/// Response for the top-level hierarchical explosion of a Bill of Materials.
/// </summary>
public class BomExplosionResponse
{
    public Guid BomId { get; set; }

    public string BomName { get; set; } = string.Empty;

    public Guid OutputProductId { get; set; }

    public string OutputProductName { get; set; } = string.Empty;

    public decimal TargetQuantity { get; set; }

    public decimal TotalCalculatedCost { get; set; }

    /// <summary>
    /// Defaults to an empty list, so a bill with no components yields no nodes rather than null.
    /// </summary>
    public List<BomExplosionNode> Nodes { get; set; } = [];
}

/// <summary>
/// Represents a flattened node within the hierarchical explosion of a Bill of Materials.
/// Notice there are NO database ID or Version fields here; they are strictly for viewing and pickers.
/// </summary>
public class BomExplosionNode
{
    /// <summary>
    /// Hierarchy level where 1 = direct child of the parent product.
    /// </summary>
    public int Level { get; set; }

    public Guid ProductId { get; set; }

    public string? ProductCode { get; set; }

    public string ProductName { get; set; } = string.Empty;

    public string ProductTypeCode { get; set; } = string.Empty;

    /// <summary>
    /// If true, it has a registered BOM recipe ("semaforo lila/morado").
    /// </summary>
    public bool IsSubAssembly { get; set; }

    public decimal RequiredQuantity { get; set; }

    /// <summary>
    /// A plain decimal with no range check in this model.
    /// </summary>
    public decimal WastagePercentage { get; set; }

    /// <summary>
    /// UnitCost and TotalCost are separate settable fields. This model derives neither from the
    /// other nor from the quantities, so whoever fills it must keep them consistent.
    /// </summary>
    public decimal UnitCost { get; set; }

    public decimal TotalCost { get; set; }

    /// <summary>
    /// Recursively contains the sub-ingredients if IsSubAssembly is true.
    /// </summary>
    public List<BomExplosionNode> Children { get; set; } = [];
}
