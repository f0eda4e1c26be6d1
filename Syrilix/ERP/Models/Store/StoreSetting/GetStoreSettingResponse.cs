/*
 * Data-only response with a company's general store settings: identity, domain, visibility and
 * security flags, payment options and social links. Its defaults for visibility, two-factor, bank
 * transfer and installments repeat the values StoreConfig starts with, so a response built without
 * data reports the same state.
 */
using System;

// <nullable enable="fully" />

namespace Syrilix.ERP.Models.Store.StoreSetting
{
    /// <summary>
    /// Local store settings configuration data response.
    /// </summary>
    public class GetStoreSettingResponse
    {
        public Guid CompanyId { get; set; }
        public bool StoreEnabled { get; set; }
        public string? Title { get; set; }
        /// <summary>
        /// Title and Slug are nullable here, unlike StoreConfig's StoreSlug, so readers must handle
        /// null.
        /// </summary>
        public string? Slug { get; set; }
        public string? CustomDomain { get; set; }
        public Guid? WarehouseId { get; set; }
        public bool AutoInvoiceArca { get; set; }
        public bool TestModeEnabled { get; set; }
        public string? DataFiscalUrl { get; set; }
        public string VisibilityMode { get; set; } = "PublicCatalog";
        public bool RequireTwoFactor { get; set; } = true;

        public bool AllowBankTransfer { get; set; } = true;
        public decimal BankTransferDiscountPercent { get; set; } = 0m;
        public bool AllowInterestFreeInstallments { get; set; } = false;
        public int MaxInterestFreeInstallments { get; set; } = 3;
        public decimal? MinInstallmentOrderAmount { get; set; }
        public string? InstagramUrl { get; set; }
        public string? FacebookUrl { get; set; }
        public string? TikTokUrl { get; set; }
        public string? BusinessHours { get; set; }
        public string? GoogleMapsUrl { get; set; }
    }
}
