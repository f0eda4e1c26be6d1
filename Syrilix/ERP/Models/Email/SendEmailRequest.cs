/*
 * Generic email message: To, subject and body are always present, while Cc, Bcc and attachments
 * are nullable and may be omitted. IsHtml defaults to false.
 */
namespace Syrilix.ERP.Models.Email;

public class SendEmailRequest
{
    public List<string> To { get; set; } = [];

    public string Subject { get; set; } = "";

    public string Body { get; set; } = "";

    public List<string>? Cc { get; set; }

    public List<string>? Bcc { get; set; }

    public bool IsHtml { get; set; } = false;

    public List<Syrilix.Shared.Email.EmailAttachmentDto>? Attachments { get; set; }
}
