namespace Syrilix.Shared.Security;

/// <summary>
/// Interface for setting the database schema for a tenant.
/// This should only be implemented or injected in server-side projects.
/// </summary>
public interface ITenantSetter
{
    /// <summary>
    /// Takes a schema name rather than a tenant id, so callers resolve the tenant first.
    /// </summary>
    void SetSchema(string schemaName);
}
