/*
 * Search filter and result row for listing work centers. The request adds an optional term, type
 * and inactive filter to the inherited paging fields. Each row has the same fields as
 * GetWorkCenterResponse, including the computed type label.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Entities;

namespace Syrilix.ERP.Models.Manufacturing.WorkCenter;

public class SearchWorkCenterRequest : PagedRequest
{
    public string? Term { get; set; }
    /// <summary>
    /// Nullable, so a request can leave out the type filter; Inactive works the same way.
    /// </summary>
    public WorkCenterType? WorkCenterType { get; set; }
    public bool? Inactive { get; set; }
}

public class WorkCenterItem
{
    public Guid Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public WorkCenterType WorkCenterType { get; set; }
    /// <summary>
    /// Same mapping as in GetWorkCenterResponse. Values outside the four listed members, such as an
    /// integer cast to the enum, yield "Desconocido", and the two mappings must be kept the same.
    /// </summary>
    public string WorkCenterTypeName 
    {
        get 
        {
            return WorkCenterType switch
            {
                WorkCenterType.Machine => "Maquinaria / Equipo",
                WorkCenterType.AssemblyLine => "Línea de Montaje",
                WorkCenterType.ManualStation => "Estación Manual",
                WorkCenterType.Outsource => "Servicio Externo",
                _ => "Desconocido"
            };
        }
    }
    public decimal CostPerHour { get; set; }
    public decimal CapacityUnitsPerHour { get; set; }
    public bool Inactive { get; set; }
    public DateTime CreatedAt { get; set; }
}
