/*
 * Message input: the target room id and text content, which is empty by default.
 */
namespace Syrilix.Admin.Models.Chat;

public class SendMessageRequest
{
    public Guid RoomId { get; set; }
    public string Content { get; set; } = string.Empty;
}
