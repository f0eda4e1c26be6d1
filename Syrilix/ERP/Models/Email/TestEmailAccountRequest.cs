/*
 * Request for a test send to TargetEmail, naming the account by a stored id or carrying an unsaved
 * account draft; both are nullable.
 */
namespace Syrilix.ERP.Models.Email;

public class TestEmailAccountRequest
{
    public Guid? AccountId { get; set; }

    public SaveEmailAccountRequest? DraftAccount { get; set; }

    public string TargetEmail { get; set; } = string.Empty;
}
