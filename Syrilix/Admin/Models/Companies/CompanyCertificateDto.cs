namespace Syrilix.Admin.Models.Companies
{
    /// <summary>
    /// Company certificate data with download URLs.
    /// </summary>
    public class CompanyCertificateDto
    {
        /// <summary>
        /// Certificate record identifier.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Company certificate record identifier.
        /// </summary>
        public Guid CompanyCertificateId => Id;

        /// <summary>
        /// Related company identifier.
        /// </summary>
        public Guid CompanyId { get; set; }

        /// <summary>
        /// Certificate file identifier.
        /// </summary>
        public Guid CertificateFileId { get; set; }

        /// <summary>
        /// Key file identifier.
        /// </summary>
        public Guid KeyFileId { get; set; }

        /// <summary>
        /// CSR file identifier.
        /// </summary>
        public Guid? RequestFileId { get; set; }

        /// <summary>
        /// Certificate CUIT value.
        /// </summary>
        public string? Cuit { get; set; }

        /// <summary>
        /// Certificate name.
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Certificate type text.
        /// </summary>
        public string? CertificateType { get; set; }

        /// <summary>
        /// Certificate environment text.
        /// </summary>
        public string? Environment { get; set; }

        /// <summary>
        /// Certificate expiration date.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Inactive marker.
        /// </summary>
        public bool Inactive { get; set; }

        /// <summary>
        /// Creation date.
        /// </summary>
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Last update date.
        /// </summary>
        public DateTime? UpdatedAt { get; set; }

        /// <summary>
        /// Notes text.
        /// </summary>
        public string Notes { get; set; } = string.Empty;

        /// <summary>
        /// Certificate file name.
        /// </summary>
        public string CertificateFileName { get; set; } = string.Empty;

        /// <summary>
        /// Certificate file size.
        /// </summary>
        public long CertificateFileSize { get; set; }

        /// <summary>
        /// Certificate download URL.
        /// </summary>
        public string CertificateFileUrl { get; set; } = string.Empty;

        /// <summary>
        /// Key file name.
        /// </summary>
        public string KeyFileName { get; set; } = string.Empty;

        /// <summary>
        /// Key file size.
        /// </summary>
        public long KeyFileSize { get; set; }

        /// <summary>
        /// Key download URL.
        /// </summary>
        public string KeyFileUrl { get; set; } = string.Empty;

        /// <summary>
        /// CSR file name.
        /// </summary>
        public string? RequestFileName { get; set; }

        /// <summary>
        /// CSR file size.
        /// </summary>
        public long? RequestFileSize { get; set; }

        /// <summary>
        /// CSR download URL.
        /// </summary>
        public string? RequestFileUrl { get; set; }
    }
}
