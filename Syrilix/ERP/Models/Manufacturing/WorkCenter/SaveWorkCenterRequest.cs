/*
 * Input for saving a work center, with a nullable Id and a type that defaults to Machine.
 */
using System;
using Syrilix.Shared.Entities;

namespace Syrilix.ERP.Models.Manufacturing.WorkCenter;

public class SaveWorkCenterRequest
{
    public Guid? Id { get; set; }

    public string Code { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    /// <summary>
    /// If the caller does not set a type, the request carries Machine.
    /// </summary>
    public WorkCenterType WorkCenterType { get; set; } = WorkCenterType.Machine;

    public decimal CostPerHour { get; set; }

    public decimal CapacityUnitsPerHour { get; set; }

    public bool Inactive { get; set; }
}
