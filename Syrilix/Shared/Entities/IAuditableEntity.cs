namespace Syrilix.Shared.Entities;

/// <summary>
/// Interface for entities that require audit tracking of the last update.
/// </summary>
public interface IAuditableEntity
{
    /// <summary>
    /// Timestamp of the last update for the entity.
    /// Tracked as a string to ensure stability in GraphQL and API responses.
    /// </summary>
    string LastUpdate { get; set; }
}
