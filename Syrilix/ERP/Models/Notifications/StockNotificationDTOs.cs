using System;

namespace Syrilix.ERP.Models.Notifications;

/// <summary>
/// Request para análisis de inventario y generación de notificaciones por IA
/// </summary>
public class StockNotificationRequest
{
    public Guid ProductId { get; set; }
    public string? ProductName { get; set; }
    public decimal CurrentStock { get; set; }
    public decimal MinimumStock { get; set; }
    public string? CategoryName { get; set; }
    public string? MarkName { get; set; }
    /// <summary>
    /// AverageMonthlySales and DaysUntilStockout are nullable and may be left out, unlike
    /// CurrentStock and MinimumStock.
    /// </summary>
    public decimal? AverageMonthlySales { get; set; }
    public int? DaysUntilStockout { get; set; }
}

/// <summary>
/// Response con la alerta de stock generada por IA
/// </summary>
public class StockNotificationResponse
{
    /// <summary>
    /// Success and ErrorMessage report the outcome; the remaining fields describe the alert.
    /// </summary>
    public bool Success { get; set; }
    public Guid NotificationId { get; set; }
    public string? Title { get; set; }
    public string? Message { get; set; }
    /// <summary>
    /// Held separately from Message; both are nullable.
    /// </summary>
    public string? AiGeneratedMessage { get; set; }
    public string? Severity { get; set; } // Critical, Warning, Info
    public DateTime CreatedAt { get; set; }
    
    // Producto relacionado
    public Guid ProductId { get; set; }
    public string? ProductName { get; set; }
    
    // Recomendaciones de la IA
    public string? Recommendations { get; set; }
    
    // Error si la operación falló
    public string? ErrorMessage { get; set; }
}
