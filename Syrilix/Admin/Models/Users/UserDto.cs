namespace Syrilix.Admin.Models.Users;

/// <summary>
/// Data Transfer Object for User entity.
/// </summary>
public class UserDto
{
    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the tenant ID.
    /// </summary>
    /// <example>550e8400-e29b-41d4-a716-446655440000</example>
    public Guid TenantId { get; set; }

    /// <summary>
    /// Gets or sets the username.
    /// </summary>
    /// <example>jdoe</example>
    public string UserName { get; set; }

    /// <summary>
    /// Gets or sets the first name.
    /// </summary>
    /// <example>John</example>
    public string? FirstName { get; set; }

    /// <summary>
    /// Gets or sets the last name.
    /// </summary>
    /// <example>Doe</example>
    public string? LastName { get; set; }

    /// <summary>
    /// Gets the combined full name from first and last names.
    /// </summary>
    /// <example>John Doe</example>
    public string? FullName => string.Join(" ", new[] { FirstName, LastName }
        .Where(s => !string.IsNullOrWhiteSpace(s)));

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
    /// Gets or sets the functional modules assigned to the user (e.g. ["ERP", "CRM"]).
    /// Determines which navigation tabs and pages the user can access.
    /// </summary>
    public List<string> AssignedModules { get; set; } = new();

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
    /// Gets or sets the list of role IDs assigned to the user.
    /// </summary>
    /// <example>["550e8400-e29b-41d4-a716-446655440000"]</example>
    public List<Guid> RoleIds { get; set; } = new();
}
