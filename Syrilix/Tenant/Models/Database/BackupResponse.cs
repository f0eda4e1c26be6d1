namespace Syrilix.Tenant.Models.Database;

/// <summary>
/// Result of a database backup.
/// </summary>
public class BackupResponse
{
}
