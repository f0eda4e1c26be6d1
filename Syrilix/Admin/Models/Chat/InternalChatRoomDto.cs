/*
 * Chat room, message and member shapes; a room holds its member list and recent messages, both
 * empty by default, and read-only aliases expose some values under a second name.
 */
namespace Syrilix.Admin.Models.Chat;

public class InternalChatRoomDto
{
    public Guid Id { get; set; }
    /// <summary>
    /// RoomId only mirrors Id, as MessageId does below, so setting Id changes both and the alias
    /// cannot be set on its own.
    /// </summary>
    public Guid RoomId => Id;
    public Guid TenantId { get; set; }
    public string? Name { get; set; }
    public bool IsGroup { get; set; }
    public DateTime CreatedAt { get; set; }
    public List<InternalChatMemberDto> Members { get; set; } = new();
    public List<InternalChatMessageDto> RecentMessages { get; set; } = new();
}

public class InternalChatMessageDto
{
    public Guid Id { get; set; }
    public Guid MessageId => Id;
    public Guid RoomId { get; set; }
    public Guid SenderUserId { get; set; }
    public string? SenderUserName { get; set; }
    /// <summary>
    /// SenderName is never null: when SenderUserName is null it yields an empty string.
    /// </summary>
    public string SenderName => SenderUserName ?? string.Empty;
    public string Content { get; set; } = string.Empty;
    public DateTime CreatedAt { get; set; }
}

public class InternalChatMemberDto
{
    public Guid RoomId { get; set; }
    public Guid UserId { get; set; }
    public string? UserName { get; set; }
    public DateTime JoinedAt { get; set; }
    public DateTime LastReadAt { get; set; }
}
