/*
 * A stock notification row. It combines the alert text, severity and read state with the related
 * product's stock figures, unit of measure and recommendations.
 */
using System;

namespace Syrilix.ERP.Models.Notifications;

public class StockNotificationItem
{
    public Guid NotificationId { get; set; }
    public string? Title { get; set; }
    public string? Message { get; set; }
    public string? AiGeneratedMessage { get; set; }
    public string? Severity { get; set; }
    public DateTime CreatedAt { get; set; }
    public bool IsRead { get; set; }
    
    // Producto relacionado
    public Guid ProductId { get; set; }
    /// <summary>
    /// null! only silences the nullable warning; an unset value is still null at run time.
    /// </summary>
    public string ProductName { get; set; } = null!;
    /// <summary>
    /// Nullable, unlike MinimumStock, so a row can leave the current stock empty while still
    /// carrying a minimum.
    /// </summary>
    public decimal? CurrentStock { get; set; }
    public decimal MinimumStock { get; set; }
    
    // Unidad de medida
    public Guid UnitId { get; set; }
    public string UnitName { get; set; } = string.Empty;
    
    // Recomendaciones
    public string? Recommendations { get; set; }
}
