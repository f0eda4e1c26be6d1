/*
 * Read model of a bill of materials. It holds a header with the output product, quantity, version,
 * cost figures and pricing, plus a list of component lines. Each component line works out its own
 * cost from quantity, wastage and unit cost whenever it is read. The header's DirectCost,
 * IndirectCost, TotalCost and SuggestedPrice are plain settable values that nothing in this file
 * recomputes from the lines.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Manufacturing.Bom;

public class GetBomResponse
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid OutputProductId { get; set; }
    public string OutputProductName { get; set; } = null!;
    public decimal OutputQuantity { get; set; }
    public string OutputUnit { get; set; } = null!;
    public int Version { get; set; }
    public decimal DirectCost { get; set; }
    public decimal IndirectCost { get; set; }
    public decimal TotalCost { get; set; }
    public decimal DesiredMarginPercentage { get; set; }
    public decimal SuggestedPrice { get; set; }
    public bool Inactive { get; set; }
    public DateTime CreatedAt { get; set; }
    
    public List<BomItemDetailDto> Items { get; set; } = new();
}

public class BomItemDetailDto
{
    public Guid Id { get; set; }
    public Guid ComponentProductId { get; set; }
    public string ComponentProductName { get; set; } = null!;
    public string? ComponentProductCode { get; set; }
    public string? ComponentBarcode { get; set; }
    public string? ProductTypeCode { get; set; }
    /// <summary>
    /// True only when the type code equals "SemiFinished" exactly, compared case-sensitively; null
    /// or any other code gives false.
    /// </summary>
    public bool IsSubAssembly => ProductTypeCode == "SemiFinished";
    public decimal Quantity { get; set; }
    public string Unit { get; set; } = null!;
    public decimal WastagePercentage { get; set; }
    public decimal UnitCost { get; set; }
    /// <summary>
    /// Wastage is a percentage added on top of the quantity. For example, 2 units at 10% wastage
    /// and a unit cost of 5 give 2 × 1.10 × 5 = 11. The value is computed on each read and is never
    /// stored.
    /// </summary>
    public decimal SubTotalCost => Quantity * (1 + (WastagePercentage / 100)) * UnitCost;
    public int Sequence { get; set; }
    public string? Notes { get; set; }
}
