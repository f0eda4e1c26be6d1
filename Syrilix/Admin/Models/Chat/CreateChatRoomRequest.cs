/*
 * Room creation input: optional name, group flag and member user ids, which default to empty.
 */
namespace Syrilix.Admin.Models.Chat;

public class CreateChatRoomRequest
{
    public string? Name { get; set; }
    public bool IsGroup { get; set; }
    public List<Guid> MemberUserIds { get; set; } = new();
}
