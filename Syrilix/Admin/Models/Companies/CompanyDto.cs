namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company data transfer object.
    /// </summary>
    public class CompanyDto
    {
        /// <summary>
        /// Company identifier.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Tenant identifier.
        /// </summary>
        public Guid TenantId { get; set; }

        /// <summary>
        /// Company name.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// CUIT value.
        /// </summary>
        public string? CUIT { get; set; }

        /// <summary>
        /// IVA catalog identifier.
        /// </summary>
        public int? IvaId { get; set; }

        /// <summary>
        /// Phone value.
        /// </summary>
        public string? Phone { get; set; }

        /// <summary>
        /// Mobile phone value.
        /// </summary>
        public string? MobilPhone { get; set; }

        /// <summary>
        /// Email value.
        /// </summary>
        public string? Email { get; set; }

        /// <summary>
        /// Address value.
        /// </summary>
        public string? Address { get; set; }

        /// <summary>
        /// City identifier.
        /// </summary>
        public Guid? CityId { get; set; }

        /// <summary>
        /// State identifier.
        /// </summary>
        public Guid? StateId { get; set; }

        /// <summary>
        /// Zip code.
        /// </summary>
        public string? ZipCode { get; set; }

        /// <summary>
        /// Gross income tax.
        /// </summary>
        public string? IngBruto { get; set; }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTimeOffset? StartDate { get; set; }

        /// <summary>
        /// Inactive marker.
        /// </summary>
        public bool Inactive { get; set; }

        /// <summary>
        /// Headquarters marker.
        /// </summary>
        public bool IsHeadquarters { get; set; }

        /// <summary>
        /// Business legal name.
        /// </summary>
        public string? BusinessName { get; set; }

        /// <summary>
        /// Website URL.
        /// </summary>
        public string? Website { get; set; }

        /// <summary>
        /// Company certificates.
        /// </summary>
        public List<CompanyCertificateDto> Certificates { get; set; } = new List<CompanyCertificateDto>();
    }
}
