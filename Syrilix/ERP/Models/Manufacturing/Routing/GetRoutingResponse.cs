/*
 * Read model of a routing, made of a header and an ordered list of operations, each with time and
 * cost figures. The two totals are computed from Operations on every read, so they always match
 * the list as it stands. If the list is empty, both totals are 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.ERP.Models.Manufacturing.Routing;

public class GetRoutingResponse
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid? OutputProductId { get; set; }
    public string? OutputProductName { get; set; }
    public int Version { get; set; }
    public bool Inactive { get; set; }
    public DateTime CreatedAt { get; set; }
    /// <summary>
    /// Setup time is counted once per operation alongside per-unit run time, with no multiplication
    /// by a quantity. For example, operations with setup 10 and run 3 and with setup 5 and run 2
    /// total 20 minutes. Inactive operations are included.
    /// </summary>
    public decimal TotalEstimatedTimeMinutes => Operations.Sum(o => o.SetupTimeMinutes + o.RunTimeMinutesPerUnit);
    /// <summary>
    /// Adds labor and machine cost per unit across all operations. There is no filter on Inactive,
    /// so inactive operations count too.
    /// </summary>
    public decimal TotalEstimatedCostPerUnit => Operations.Sum(o => o.LaborCostPerUnit + o.MachineCostPerUnit);
    
    public List<RoutingOperationDetailDto> Operations { get; set; } = new();
}

public class RoutingOperationDetailDto
{
    public Guid Id { get; set; }
    public int Sequence { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid? WorkCenterId { get; set; }
    public string? WorkCenterCode { get; set; }
    public string? WorkCenterName { get; set; }
    public decimal SetupTimeMinutes { get; set; }
    public decimal RunTimeMinutesPerUnit { get; set; }
    public decimal LaborCostPerUnit { get; set; }
    public decimal MachineCostPerUnit { get; set; }
    public bool Inactive { get; set; }
}
