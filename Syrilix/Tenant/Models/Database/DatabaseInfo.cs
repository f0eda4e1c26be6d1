/*
 * Reports the connection state, the server version and the database size, both as a raw number and
 * as display text.
 */
namespace Syrilix.Tenant.Models.Database;

public class DatabaseInfo
{
    public bool IsConnected { get; set; }
    public long DatabaseSize { get; set; }
    public string FormattedSize { get; set; } = "";
    public string ServerVersion { get; set; } = "";
}
