namespace Syrilix.ERP.Models.Production.ProductionOrder;

/// <summary>
/// Registro de auditoría de una orden de producción.
/// </summary>
public class ProductionOrderLogDto
{
    /// <summary>
    /// Identificador único del registro.
    /// </summary>
    public Guid LogId { get; set; }

    /// <summary>
    /// Acción registrada.
    /// </summary>
    public string Action { get; set; } = string.Empty;

    /// <summary>
    /// Observaciones.
    /// </summary>
    public string? Notes { get; set; }

    /// <summary>
    /// Identificador del usuario que realizó la acción.
    /// </summary>
    public Guid? UserId { get; set; }

    /// <summary>
    /// Nombre del usuario que realizó la acción.
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// Fecha y hora del registro.
    /// </summary>
    public DateTime CreatedAt { get; set; }
}
