/*
 * Describes one company certificate: its owner company and CUIT, the IDs of the stored
 * certificate, key and optional request files, the expiry, an inactive flag and audit timestamps,
 * plus a name, size and URL for each file.
 */
namespace Syrilix.ERP.Models.Admin.Company;

public class CompanyCertificateDto
{
    public Guid CompanyCertificateId { get; set; }
    public Guid CompanyId { get; set; }
    public string Cuit { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string CertificateType { get; set; } = string.Empty;
    public string Environment { get; set; } = string.Empty;
    public Guid CertificateFileId { get; set; }
    public Guid KeyFileId { get; set; }
    public Guid? RequestFileId { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public bool Inactive { get; set; }
    public string Notes { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
    public DateTime? UpdatedAt { get; set; }

    // Resolved metadata
    public string CertificateFileName { get; set; } = string.Empty;
    public long CertificateFileSize { get; set; }
    public string CertificateFileUrl { get; set; } = string.Empty;
    
    public string KeyFileName { get; set; } = string.Empty;
    public long KeyFileSize { get; set; }
    public string KeyFileUrl { get; set; } = string.Empty;

    /// <summary>
    /// These three are nullable like RequestFileId, since a certificate may lack a request file;
    /// the certificate and key fields instead default to empty strings and zero.
    /// </summary>
    public string? RequestFileName { get; set; }
    public long? RequestFileSize { get; set; }
    public string? RequestFileUrl { get; set; }
}
