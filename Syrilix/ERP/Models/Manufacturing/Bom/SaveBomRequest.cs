/*
 * Input for saving a bill of materials header together with its component lines. Both the header
 * Id and each item Id are nullable, so a request can leave them out. The request sends
 * IndirectCost and SuggestedPrice but has no DirectCost or TotalCost field.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Manufacturing.Bom;

public class SaveBomRequest
{
    public Guid? Id { get; set; }

    public string Code { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    public Guid OutputProductId { get; set; }

    /// <summary>
    /// Defaults to 1 when the caller leaves it out; Version and each item's Sequence also default
    /// to 1.
    /// </summary>
    public decimal OutputQuantity { get; set; } = 1;

    /// <summary>
    /// null! only silences nullable warnings, so if the caller never sets it the value is still
    /// null at run time; Unit on items works the same way.
    /// </summary>
    public string OutputUnit { get; set; } = null!;

    public int Version { get; set; } = 1;

    public decimal DesiredMarginPercentage { get; set; }

    public decimal IndirectCost { get; set; }

    public decimal SuggestedPrice { get; set; }

    public List<SaveBomItemDto> Items { get; set; } = new();

    public bool Inactive { get; set; }
}

public class SaveBomItemDto
{
    public Guid? Id { get; set; }

    public Guid ComponentProductId { get; set; }

    public decimal Quantity { get; set; }

    public string Unit { get; set; } = null!;

    public decimal WastagePercentage { get; set; }

    public int Sequence { get; set; } = 1;

    public string? Notes { get; set; }
}
