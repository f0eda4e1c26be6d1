/*
 * Holds a security policy as plain settable properties: password rules, sign-in attempt limits,
 * system SMTP settings and how unknown chats are handled.
 */
using Syrilix.Shared.Serialization;

namespace Syrilix.ERP.Models.Security.Authentication;

public class GetSecurityPolicyResponse
{
    public int MinCharactersPassword { get; set; }
    public bool ContainNumber { get; set; }
    public bool ContainSpecialCharacter { get; set; }
    public bool AtLeastOneCapitalLetter { get; set; }
    public int MaxPasswordLength { get; set; }
    public int MaxLimitAttempts { get; set; }
    /// <summary>
    /// Stored as free text rather than a time span, and starts as "15 Minutes" until set.
    /// </summary>
    public string FreezeTimeManagement { get; set; } = "15 Minutes";
    public string? SystemSmtpServer { get; set; }
    public int SystemSmtpPort { get; set; }
    public string? SystemSmtpUser { get; set; }

    [Sensitive]
    public string? SystemSmtpPassword { get; set; }
    public bool SystemSmtpEnableSsl { get; set; }
    /// <summary>
    /// Free text that starts as "Block" until set.
    /// </summary>
    public string UnknownChats { get; set; } = "Block";
}
