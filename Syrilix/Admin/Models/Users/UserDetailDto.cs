namespace Syrilix.Admin.Models.Users;

/// <summary>
/// Detailed DTO for user information including audit fields and roles.
/// </summary>
public class UserDetailDto : UserDto
{
    /// <summary>
    /// Gets or sets the creation timestamp (UTC).
    /// </summary>
    /// <example>2024-01-15T10:30:00Z</example>
    public DateTime? CreatedAt { get; set; }

    /// <summary>
    /// Gets or sets the last update timestamp (UTC).
    /// </summary>
    /// <example>2024-02-20T14:25:00Z</example>
    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    /// Gets or sets the list of effective permission codes granted to the user (prefixed by operation type, e.g. ["view:/PG1/FUL"]).
    /// </summary>
    /// <example>["view:/PG1/FUL"]</example>
    public List<string> Permissions { get; set; } = [];

    /// <summary>
    /// Gets or sets the list of role names assigned to the user.
    /// </summary>
    /// <example>["Admin", "Manager"]</example>
    public List<string> RoleNames { get; set; } = [];
}
