/*
 * Connection settings for database backups, defaulting to localhost on port 5432; the password is
 * marked with SensitiveAttribute.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.Tenant.Models.Database;

public class DatabaseBackupConfig
{
    public string ServerName { get; set; } = "localhost";
    public int Port { get; set; } = 5432;
    public string DataBase { get; set; } = "";
    public string UserName { get; set; } = "";
    [SensitiveAttribute]
    public string Password { get; set; } = "";
}
