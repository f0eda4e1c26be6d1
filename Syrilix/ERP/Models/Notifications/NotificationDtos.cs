using System;
using Syrilix.Shared.Models;

namespace Syrilix.ERP.Models.Notifications;

public class GetStockNotificationsRequest : PagedRequest
{
    /// <summary>
    /// Nullable, so leaving it out differs from sending false.
    /// </summary>
    public bool? OnlyUnread { get; set; }
    /// <summary>
    /// Plain string, so the listed values are not enforced by this type.
    /// </summary>
    public string? Severity { get; set; } // Critical, Warning, Info
    
    /// <summary>
    /// Filtrar desde esta fecha
    /// </summary>
    public DateTime? FromDate { get; set; }
    
    /// <summary>
    /// Filtrar hasta esta fecha
    /// </summary>
    public DateTime? ToDate { get; set; }
    
    /// <summary>
    /// Filtrar por ID de producto específico
    /// </summary>
    public Guid? ProductId { get; set; }
    
    /// <summary>
    /// Buscar por término (nombre de producto)
    /// </summary>
    public string? ProductSearchTerm { get; set; }
    
    /// <summary>
    /// Incluir productos con código de barras
    /// </summary>
    public bool IncludeBarcode { get; set; }
}
