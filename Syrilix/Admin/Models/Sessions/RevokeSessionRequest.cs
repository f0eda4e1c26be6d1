namespace Syrilix.Admin.Models.Sessions;

/// <summary>
/// Request to revoke a session.
/// </summary>
public class RevokeSessionRequest
{
    /// <summary>
    /// Gets or sets the session ID to revoke.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid SessionId { get; set; }

    /// <summary>
    /// Gets or sets the reason for revocation.
    /// </summary>
    /// <example>User logout</example>
    public string? Reason { get; set; }
}
