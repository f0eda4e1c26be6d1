/*
 * Input for saving a routing header and its operations. The header Id and each operation Id are
 * nullable, so a request can leave them out.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.ERP.Models.Manufacturing.Routing;

public class SaveRoutingRequest
{
    public Guid? Id { get; set; }

    public string Code { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    /// <summary>
    /// Optional here, whereas the bill of materials request requires an output product Guid.
    /// </summary>
    public Guid? OutputProductId { get; set; }

    public int Version { get; set; } = 1;

    public List<SaveRoutingOperationDto> Operations { get; set; } = new();

    public bool Inactive { get; set; }
}

public class SaveRoutingOperationDto
{
    public Guid? Id { get; set; }

    /// <summary>
    /// Defaults to 1, so operations sent without a sequence all share the value 1.
    /// </summary>
    public int Sequence { get; set; } = 1;

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    public Guid? WorkCenterId { get; set; }

    public decimal SetupTimeMinutes { get; set; }

    public decimal RunTimeMinutesPerUnit { get; set; }

    public decimal LaborCostPerUnit { get; set; }

    public decimal MachineCostPerUnit { get; set; }

    public bool Inactive { get; set; }
}
