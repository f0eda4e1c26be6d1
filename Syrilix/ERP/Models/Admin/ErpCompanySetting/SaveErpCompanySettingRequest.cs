using System.ComponentModel.DataAnnotations;
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Admin.ErpCompanySetting;

public class SaveErpCompanySettingRequest
{
    public Guid? CompanyId { get; set; }

    public Guid? TicketLogoFileId { get; set; }

    public string? TicketPort { get; set; } = null;

    /// <summary>
    /// Nullable, yet initialized to 115200. A body that omits it still carries 115200, and an
    /// explicit null overrides that.
    /// </summary>
    public int? TicketBaudRate { get; set; } = 115200;

    public string? InvoiceMessage { get; set; } = null;

    public string? TicketTemplate { get; set; } = null;

    public bool AllowNegativeStock { get; set; } = false;

    /// <summary>
    /// Range rejects values outside 0–100. A null value passes validation.
    /// </summary>
    [Range(0, 100)]
    public decimal? MaxDiscountPercent { get; set; } = null;

    public decimal? DiscountCommentThresholdAmount { get; set; } = null;

    [Range(0, 100)]
    public decimal? DefaultSurchargePercent { get; set; } = null;

    public decimal? SurchargeThresholdAmount { get; set; } = null;

    /// <summary>
    /// Non-nullable with a default of 0, so omitting it sends 0. Values must stay within 0–100.
    /// </summary>
    [Range(0, 100)]
    public decimal IibbCostRate { get; set; } = 0m;

    /// <summary>
    /// Flags default to true, so a body that omits one enables that feature.
    /// </summary>
    public bool EnableProductSizes { get; set; } = true;

    public bool EnableGiftReceipts { get; set; } = true;

    public bool EnablePastryProduction { get; set; } = true;

    public bool EnableBatchAndSerial { get; set; } = true;

    public bool EnableFoodOctagons { get; set; } = true;

    public Guid? DefaultWarehouseId { get; set; }

    // ── Google Calendar ──────────────────────────────────────────────────────
    /// <summary>
    /// Email de la cuenta de servicio. El admin debe compartir el calendario
    /// con este email desde Google Calendar → Configuración del calendario.
    /// </summary>
    public string? GoogleCalendarId { get; set; }

    /// <summary>
    /// Contenido del archivo JSON de la cuenta de servicio de Google Cloud.
    /// Solo se actualiza si se envía. Cadena vacía limpia el campo.
    /// </summary>
    [Sensitive]
    public string? GoogleServiceAccountKeyJson { get; set; }
}
