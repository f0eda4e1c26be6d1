namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company detail view model for editing, including full settings.
    /// All fields are populated when loading for edit mode.
    /// </summary>
    public class CompanyDetailDto
    {
        /// <summary>
        /// Company identifier.
        /// </summary>
        public Guid CompanyId { get; set; }

        /// <summary>
        /// Company name.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// CUIT.
        /// </summary>
        public string CUIT { get; set; } = string.Empty;

        /// <summary>
        /// IVA catalog identifier.
        /// </summary>
        public int? IvaId { get; set; }

        /// <summary>
        /// IVA name label.
        /// </summary>
        public string IvaName { get; set; } = string.Empty;

        /// <summary>
        /// Phone.
        /// </summary>
        public string Phone { get; set; } = string.Empty;

        /// <summary>
        /// Mobile phone.
        /// </summary>
        public string MobilPhone { get; set; } = string.Empty;

        /// <summary>
        /// Email.
        /// </summary>
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// Address.
        /// </summary>
        public string Address { get; set; } = string.Empty;

        /// <summary>
        /// City identifier.
        /// </summary>
        public Guid CityId { get; set; }

        /// <summary>
        /// City name.
        /// </summary>
        public string City { get; set; } = string.Empty;

        /// <summary>
        /// State identifier.
        /// </summary>
        public Guid StateId { get; set; }

        /// <summary>
        /// State name.
        /// </summary>
        public string State { get; set; } = string.Empty;

        /// <summary>
        /// Zip code.
        /// </summary>
        public string ZipCode { get; set; } = string.Empty;

        /// <summary>
        /// Gross income tax.
        /// </summary>
        public string IngBruto { get; set; } = string.Empty;

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Facebook URL.
        /// </summary>
        public string Facebook { get; set; } = string.Empty;

        /// <summary>
        /// Instagram URL.
        /// </summary>
        public string Instagram { get; set; } = string.Empty;

        /// <summary>
        /// Logo file identifier.
        /// </summary>
        public Guid? LogoFileId { get; set; }

        /// <summary>
        /// Logo bucket name.
        /// </summary>
        public string LogoBucketName { get; set; } = string.Empty;

        /// <summary>
        /// Logo object path.
        /// </summary>
        public string LogoObjectName { get; set; } = string.Empty;

        /// <summary>
        /// Active marker.
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// Concurrency version.
        /// </summary>
        public uint RowVersion { get; set; }

        /// <summary>
        /// Headquarters marker.
        /// </summary>
        public bool IsHeadquarters { get; set; }

        // CompanySettings fields

        /// <summary>
        /// Business legal name.
        /// </summary>
        public string? BusinessName { get; set; }

        /// <summary>
        /// Website URL.
        /// </summary>
        public string? Website { get; set; }

        /// <summary>
        /// Culture code.
        /// </summary>
        public string? CultureCode { get; set; }

        /// <summary>
        /// ARCA WSAA URL.
        /// </summary>
        public string? ArcaWsaaUrl { get; set; }

        /// <summary>
        /// ARCA WSW URL.
        /// </summary>
        public string? ArcaWswUrl { get; set; }

        /// <summary>
        /// ARCA padron URL.
        /// </summary>
        public string? ArcaPadronUrl { get; set; }

        /// <summary>
        /// ARCA point of sale.
        /// </summary>
        public int? ArcaPointOfSale { get; set; }

        /// <summary>
        /// Consumer cash limit.
        /// </summary>
        public decimal? ArcaConsumerCashLimit { get; set; }

        /// <summary>
        /// Consumer electronic limit.
        /// </summary>
        public decimal? ArcaConsumerElectronicLimit { get; set; }

        /// <summary>
        /// Invoice A subtype.
        /// </summary>
        public Shared.AFIP.DTOs.InvoiceASubtype ArcaInvoiceASubtype { get; set; }

        /// <summary>
        /// CBU value.
        /// </summary>
        public string? Cbu { get; set; }

        /// <summary>
        /// SMTP enabled marker.
        /// </summary>
        public bool SmtpEnabled { get; set; }

        /// <summary>
        /// SMTP host.
        /// </summary>
        public string? SmtpHost { get; set; }

        /// <summary>
        /// SMTP port.
        /// </summary>
        public int SmtpPort { get; set; } = 587;

        /// <summary>
        /// SMTP user.
        /// </summary>
        public string? SmtpUser { get; set; }

        /// <summary>
        /// SMTP password.
        /// </summary>
        [Shared.Serialization.Sensitive]
        public string? SmtpPassword { get; set; }

        /// <summary>
        /// SMTP SSL marker.
        /// </summary>
        public bool SmtpEnableSsl { get; set; }

        /// <summary>
        /// SMTP sender email.
        /// </summary>
        public string? SmtpFromEmail { get; set; }

        /// <summary>
        /// SMTP sender name.
        /// </summary>
        public string? SmtpFromName { get; set; }

        /// <summary>
        /// Audit email.
        /// </summary>
        public string? AuditEmail { get; set; }

        /// <summary>
        /// Copilot enabled marker.
        /// </summary>
        public bool EnableCopilot { get; set; }

        /// <summary>
        /// AI API key.
        /// </summary>
        [Shared.Serialization.Sensitive]
        public string? AiApiKey { get; set; }

        /// <summary>
        /// AI model id.
        /// </summary>
        public string? AiModel { get; set; }

        /// <summary>
        /// AI base URL.
        /// </summary>
        public string? AiBaseUrl { get; set; }

        /// <summary>
        /// Copilot max tokens.
        /// </summary>
        public int CopilotMaxTokens { get; set; }

        /// <summary>
        /// Industry code.
        /// </summary>
        public Shared.Entities.CompanyIndustry Industry { get; set; }
    }
}
