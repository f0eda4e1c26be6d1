/*
 * Returns an email account's settings: the summary fields plus an optional username and reply-to
 * address and an SSL flag. There is no password property. Provider, purpose, host, sender address
 * and sender name default to empty.
 */
namespace Syrilix.ERP.Models.Email;

public class GetEmailAccountResponse
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Username { get; set; }
    public string Provider { get; set; } = string.Empty;
    public string Purpose { get; set; } = string.Empty;
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    public bool EnableSsl { get; set; }
    public string FromEmail { get; set; } = string.Empty;
    public string? ReplyToEmail { get; set; }
    public string FromName { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
    public bool Inactive { get; set; }
}
