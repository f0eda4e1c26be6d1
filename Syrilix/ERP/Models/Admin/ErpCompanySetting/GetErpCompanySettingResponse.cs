/*
 * Carries a company's ERP settings: ticket printer and logo, invoice text and template, discount
 * and surcharge limits, the IIBB cost rate, feature toggles, the default warehouse and Google
 * Calendar. The service account JSON carries the Sensitive attribute and is paired with a boolean
 * Has flag.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Admin.ErpCompanySetting;

public class GetErpCompanySettingResponse
{
    public Guid CompanyId { get; set; }

    public Guid? TicketLogoFileId { get; set; }

    public string? TicketLogoBucketName { get; set; }

    public string? TicketLogoObjectName { get; set; }

    public string? TicketPort { get; set; }

    /// <summary>
    /// Same 115200 default as the company response and the save request.
    /// </summary>
    public int TicketBaudRate { get; set; } = 115200;

    public string? InvoiceMessage { get; set; }

    public string? TicketTemplate { get; set; }

    public bool AllowNegativeStock { get; set; }

    public decimal? MaxDiscountPercent { get; set; }

    public decimal? DiscountCommentThresholdAmount { get; set; }

    public decimal? DefaultSurchargePercent { get; set; }

    public decimal? SurchargeThresholdAmount { get; set; }

    public decimal IibbCostRate { get; set; }

    /// <summary>
    /// All five feature toggles default to true here, while GetCompanyResponse defaults only
    /// EnableFoodOctagons to true.
    /// </summary>
    public bool EnableProductSizes { get; set; } = true;

    public bool EnableGiftReceipts { get; set; } = true;

    public bool EnablePastryProduction { get; set; } = true;

    public bool EnableBatchAndSerial { get; set; } = true;

    public bool EnableFoodOctagons { get; set; } = true;

    public Guid? DefaultWarehouseId { get; set; }

    public string? DefaultWarehouseName { get; set; }

    // ── Google Calendar ──────────────────────────────────────────────────────
    /// <summary>Solo lectura: informa al admin dónde debe compartir el calendario.</summary>
    public string? GoogleCalendarId { get; set; }

    /// <summary>Nunca se expone el JSON en la respuesta.</summary>
    [Sensitive]
    public string? GoogleServiceAccountKeyJson { get; set; } = null;

    public bool HasGoogleServiceAccountKeyJson { get; set; } = false;
}
