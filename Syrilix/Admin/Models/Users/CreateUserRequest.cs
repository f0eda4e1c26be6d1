using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.Users;

/// <summary>
/// Request to create a new user.
/// </summary>
public class CreateUserRequest
{
    /// <summary>
    /// Gets or sets the username used for login.
    /// </summary>
    /// <example>jdoe</example>
    public string UserName { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the raw password. Typically only used for initial user creation or password overrides.
    /// Password will be hashed before storage. Sensitive data is automatically excluded from transport.
    /// </summary>
    /// <example>SecurePass123!</example>
    [Sensitive]
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the first name of the user.
    /// </summary>
    /// <example>John</example>
    public string? FirstName { get; set; }

    /// <summary>
    /// Gets or sets the last name of the user.
    /// </summary>
    /// <example>Doe</example>
    public string? LastName { get; set; }

    /// <summary>
    /// Gets or sets the email address.
    /// </summary>
    /// <example>john.doe@example.com</example>
    public string? Email { get; set; }

    /// <summary>
    /// Gets or sets the phone number.
    /// </summary>
    /// <example>+1234567890</example>
    public string? PhoneNumber { get; set; }

    /// <summary>
    /// Gets or sets the cell number.
    /// </summary>
    /// <example>+0987654321</example>
    public string? CellNumber { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is inactive.
    /// </summary>
    /// <example>false</example>
    public bool Inactive { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is a system user.
    /// </summary>
    /// <example>false</example>
    public bool IsSystems { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is a host administrator.
    /// </summary>
    /// <example>false</example>
    public bool IsHostAdmin { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is a global super administrator.
    /// </summary>
    /// <example>false</example>
    public bool IsSuperAdmin { get; set; }

    /// <summary>
    /// Gets or sets the avatar URL.
    /// </summary>
    /// <example>https://example.com/avatar.jpg</example>
    public string? AvatarUrl { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user is required to change password at next login.
    /// </summary>
    /// <example>true</example>
    public bool PasswordChangeRequired { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether two-factor authentication is enabled.
    /// </summary>
    /// <example>false</example>
    public bool TwoFactorEnabled { get; set; }

    /// <summary>
    /// Gets or sets the user interface culture (e.g., es-CL, en-US).
    /// </summary>
    /// <example>es-CL</example>
    public string? CultureCode { get; set; }

    /// <summary>
    /// Gets or sets the start date for the user.
    /// </summary>
    /// <example>2024-01-15</example>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets or sets the monthly sales target for the user.
    /// </summary>
    /// <example>10000</example>
    public decimal MonthlySalesTarget { get; set; }

    /// <summary>
    /// Gets or sets the functional modules assigned to the user (e.g. ["ERP", "CRM"]).
    /// Determines which navigation tabs and pages the user can access.
    /// </summary>
    public List<string> AssignedModules { get; set; } = new();

    /// <summary>
    /// Gets or sets the list of role IDs to assign to the user.
    /// </summary>
    /// <example>["550e8400-e29b-41d4-a716-446655440000"]</example>
    public List<Guid> RoleIds { get; set; } = new();
}
