using Syrilix.Shared.Serialization;

namespace Syrilix.Admin.Models.SecurityPolicies;

/// <summary>
/// Data Transfer Object for Security Policy entity.
/// </summary>
public class SecurityPolicyDto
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
    /// Gets or sets the minimum number of characters required for password.
    /// </summary>
    /// <example>8</example>
    public int MinCharactersPassword { get; set; } = 8;

    /// <summary>
    /// Gets or sets a value indicating whether password must contain a number.
    /// </summary>
    /// <example>true</example>
    public bool ContainNumber { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether password must contain a special character.
    /// </summary>
    /// <example>true</example>
    public bool ContainSpecialCharacter { get; set; } = true;

    /// <summary>
    /// Gets or sets a value indicating whether password must contain at least one capital letter.
    /// </summary>
    /// <example>true</example>
    public bool AtLeastOneCapitalLetter { get; set; } = true;

    /// <summary>
    /// Gets or sets the maximum password length.
    /// </summary>
    /// <example>32</example>
    public int MaxPasswordLength { get; set; } = 32;

    /// <summary>
    /// Gets or sets the maximum number of login attempts before account lockout.
    /// </summary>
    /// <example>5</example>
    public int MaxLimitAttempts { get; set; } = 5;

    /// <summary>
    /// Gets or sets the freeze time duration for account management (e.g., "15 Minutes", "1 Hour").
    /// </summary>
    /// <example>15 Minutes</example>
    public string FreezeTimeManagement { get; set; } = "15 Minutes";

    /// <summary>
    /// Gets or sets how to handle chats from unknown numbers (e.g., "Block", "Allow", "Quarantine").
    /// </summary>
    /// <example>Block</example>
    public string UnknownChats { get; set; } = "Block";

    /// <summary>
    /// Gets or sets the SMTP server hostname.
    /// </summary>
    /// <example>smtp.gmail.com</example>
    public string? SystemSmtpServer { get; set; }

    /// <summary>
    /// Gets or sets the SMTP server port.
    /// </summary>
    /// <example>587</example>
    public int SystemSmtpPort { get; set; } = 587;

    /// <summary>
    /// Gets or sets the SMTP username.
    /// </summary>
    /// <example>security@company.com</example>
    public string? SystemSmtpUser { get; set; }

    /// <summary>
    /// Gets or sets the SMTP password. Sensitive data is automatically excluded from transport.
    /// </summary>
    /// <example>yourpassword</example>
    [Sensitive]
    public string? SystemSmtpPassword { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether to use SSL/TLS for SMTP.
    /// </summary>
    /// <example>true</example>
    public bool SystemSmtpEnableSsl { get; set; } = true;
}
