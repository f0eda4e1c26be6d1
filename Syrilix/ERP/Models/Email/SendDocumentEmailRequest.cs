/*
 * Request to email one stored document, identified by its id and source type, to a list of
 * recipients.
 */
namespace Syrilix.ERP.Models.Email;

public class SendDocumentEmailRequest
{
    public Guid DocumentId { get; set; }

    public SourceCode SourceType { get; set; }

    public List<string> Recipients { get; set; } = [];

    public string? Subject { get; set; }

    public string? Message { get; set; }
}
