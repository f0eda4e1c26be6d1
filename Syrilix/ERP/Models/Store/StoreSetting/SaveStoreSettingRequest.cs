/*
 * Carries a company's online store settings for saving: visibility, slug and custom domain,
 * warehouse, invoicing and test flags, payment options, and contact and schedule links. The Range
 * on BankTransferDiscountPercent is a DataAnnotations attribute, so it is enforced only where
 * validation runs on the request.
 */
using System.ComponentModel.DataAnnotations;

namespace Syrilix.ERP.Models.Store.StoreSetting;

public class SaveStoreSettingRequest
{
    public Guid? CompanyId { get; set; }
    public bool StoreEnabled { get; set; }
    public string Title { get; set; }
    public string Slug { get; set; }
    public string CustomDomain { get; set; }
    public Guid? WarehouseId { get; set; }
    public bool AutoInvoiceArca { get; set; }
    public bool TestModeEnabled { get; set; }
    public string DataFiscalUrl { get; set; }
    public string VisibilityMode { get; set; } = "PublicCatalog";
    public bool RequireTwoFactor { get; set; } = true;
    /// <summary>
    /// The bounds are inclusive, so 0 and 100 both pass and 101 fails.
    /// </summary>
    [Range(0, 100)]
    public decimal BankTransferDiscountPercent { get; set; }
    public bool AllowBankTransfer { get; set; } = true;
    public bool AllowInterestFreeInstallments { get; set; }
    /// <summary>
    /// Defaults to 3 even while AllowInterestFreeInstallments is false.
    /// </summary>
    public int MaxInterestFreeInstallments { get; set; } = 3;
    public decimal? MinInstallmentOrderAmount { get; set; }

    // Contacto y horarios
    public string InstagramUrl { get; set; }
    public string FacebookUrl { get; set; }
    public string TikTokUrl { get; set; }
    public string BusinessHours { get; set; }
    public string GoogleMapsUrl { get; set; }
}
