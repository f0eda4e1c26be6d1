using System.Text.Json;
using System.Text.Json.Serialization;
using Syrilix.Shared.AFIP.DTOs;
using Syrilix.Shared.Entities;

namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Request model for creating or updating a company with full details (including settings)
    /// </summary>
    public class SaveCompanyDetailRequest
    {
        /// <summary>
        /// Setting or identifier for CompanyId.
        ///</summary>
        public Guid? CompanyId { get; set; } // Null for new, populated for update

        /// <summary>
        /// Setting or identifier for Name.
        ///</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Setting or identifier for CUIT.
        ///</summary>
        public string? CUIT { get; set; }

        /// <summary>
        /// Setting or identifier for IvaId.
        ///</summary>
        public int? IvaId { get; set; }

        /// <summary>
        /// Setting or identifier for Phone.
        ///</summary>
        public string? Phone { get; set; }

        /// <summary>
        /// Setting or identifier for MobilPhone.
        ///</summary>
        public string? MobilPhone { get; set; }

        /// <summary>
        /// Setting or identifier for Email.
        ///</summary>
        public string? Email { get; set; }

        /// <summary>
        /// Setting or identifier for Address.
        ///</summary>
        public string? Address { get; set; }

        /// <summary>
        /// Setting or identifier for CityId.
        ///</summary>
        public Guid? CityId { get; set; }

        /// <summary>
        /// Setting or identifier for StateId.
        ///</summary>
        public Guid? StateId { get; set; }

        /// <summary>
        /// Setting or identifier for ZipCode.
        ///</summary>
        public string? ZipCode { get; set; }

        /// <summary>
        /// Setting or identifier for IngBruto.
        ///</summary>
        public string? IngBruto { get; set; }

        /// <summary>
        /// Setting or identifier for StartDate.
        ///</summary>
        [JsonConverter(typeof(FlexibleNullableDateTimeOffsetConverter))]
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Setting or identifier for Facebook.
        ///</summary>
        public string? Facebook { get; set; }

        /// <summary>
        /// Setting or identifier for Instagram.
        ///</summary>
        public string? Instagram { get; set; }

        /// <summary>
        /// Setting or identifier for LogoFileId.
        ///</summary>
        public Guid? LogoFileId { get; set; }

        /// <summary>
        /// Setting or identifier for Active.
        ///</summary>
        public bool Active { get; set; } = true;

        /// <summary>
        /// Setting or identifier for RowVersion.
        ///</summary>
        public uint RowVersion { get; set; }

        /// <summary>
        /// Setting or identifier for IsHeadquarters.
        ///</summary>
        public bool? IsHeadquarters { get; set; }

        // CompanySettings fields (optional)

        /// <summary>
        /// Setting or identifier for BusinessName.
        ///</summary>
        public string? BusinessName { get; set; }

        /// <summary>
        /// Setting or identifier for Website.
        ///</summary>
        public string? Website { get; set; }

        /// <summary>
        /// Setting or identifier for CultureCode.
        ///</summary>
        public string? CultureCode { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaWsaaUrl.
        ///</summary>
        public string? ArcaWsaaUrl { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaWswUrl.
        ///</summary>
        public string? ArcaWswUrl { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaPadronUrl.
        ///</summary>
        public string? ArcaPadronUrl { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaPointOfSale.
        ///</summary>
        public int? ArcaPointOfSale { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaConsumerCashLimit.
        ///</summary>
        public decimal? ArcaConsumerCashLimit { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaConsumerElectronicLimit.
        ///</summary>
        public decimal? ArcaConsumerElectronicLimit { get; set; }

        /// <summary>
        /// Setting or identifier for ArcaInvoiceASubtype.
        ///</summary>
        public InvoiceASubtype? ArcaInvoiceASubtype { get; set; }

        /// <summary>
        /// Setting or identifier for Cbu.
        ///</summary>
        public string? Cbu { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpEnabled.
        ///</summary>
        public bool? SmtpEnabled { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpHost.
        ///</summary>
        public string? SmtpHost { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpPort.
        ///</summary>
        public int? SmtpPort { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpUser.
        ///</summary>
        public string? SmtpUser { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpPassword.
        ///</summary>
        [Shared.Serialization.Sensitive]
        public string? SmtpPassword { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpEnableSsl.
        ///</summary>
        public bool? SmtpEnableSsl { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpFromEmail.
        ///</summary>
        public string? SmtpFromEmail { get; set; }

        /// <summary>
        /// Setting or identifier for SmtpFromName.
        ///</summary>
        public string? SmtpFromName { get; set; }

        /// <summary>
        /// Setting or identifier for AuditEmail.
        ///</summary>
        public string? AuditEmail { get; set; }

        /// <summary>
        /// Setting or identifier for EnableCopilot.
        ///</summary>
        public bool? EnableCopilot { get; set; }

        /// <summary>
        /// Setting or identifier for AiApiKey.
        ///</summary>
        [Shared.Serialization.Sensitive]
        public string? AiApiKey { get; set; }

        /// <summary>
        /// Setting or identifier for AiModel.
        ///</summary>
        public string? AiModel { get; set; }

        /// <summary>
        /// Setting or identifier for AiBaseUrl.
        ///</summary>
        public string? AiBaseUrl { get; set; }

        /// <summary>
        /// Setting or identifier for CopilotMaxTokens.
        ///</summary>
        public int? CopilotMaxTokens { get; set; }

        /// <summary>
        /// Setting or identifier for Industry.
        ///</summary>
        public CompanyIndustry? Industry { get; set; }
    }
}
