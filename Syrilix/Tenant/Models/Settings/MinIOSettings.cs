/*
 * Settings for a MinIO object store: the endpoint, access and secret keys marked sensitive, the
 * region, one bucket name for each kind of stored file, and whether to use SSL.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Settings;

public class MinIOSettings
{
    public string Endpoint { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string AccessKey { get; set; } = string.Empty;
    [SensitiveAttribute]
    public string SecretKey { get; set; } = string.Empty;
    public string Region { get; set; } = "us-east-1";
    public string ProductsBucket { get; set; } = "products";
    public string CertificatesBucket { get; set; } = "certificates";
    public string BackupsBucket { get; set; } = "backups";
    public string CompanyFilesBucket { get; set; } = "company-files";
    public string HostBucketName { get; set; } = "syrilix-host";
    /// <summary>
    /// Defaults to false.
    /// </summary>
    public bool UseSSL { get; set; }
}
