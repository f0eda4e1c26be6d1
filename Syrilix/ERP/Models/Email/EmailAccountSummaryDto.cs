/*
 * Summarizes an email account for listing: name, provider, purpose, sender name and address, host
 * and port, plus default and inactive flags. SSL, username and reply-to appear only in the full
 * account response.
 */
namespace Syrilix.ERP.Models.Email;

public class EmailAccountSummaryDto
{
    public Guid Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Provider { get; set; } = string.Empty;
    public string Purpose { get; set; } = string.Empty;
    public string FromName { get; set; } = string.Empty;
    public string FromEmail { get; set; } = string.Empty;
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; }
    public bool IsDefault { get; set; }
    public bool Inactive { get; set; }
}
