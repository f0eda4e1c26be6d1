/*
 * Private room input naming one participant user, plus an optional name and group flag.
 */
namespace Syrilix.Admin.Models.Chat;

public class CreatePrivateChatRoomRequest
{
    public Guid ParticipantUserId { get; set; }
    public string? Name { get; set; }
    public bool IsGroup { get; set; }
}
