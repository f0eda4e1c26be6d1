/*
 * Role summary sent to callers; RoleId is required, so each object initializer has to set it.
 */
namespace Syrilix.Authorization.Contracts.Models
{
    public record RoleResponse
    {
        public required Guid RoleId { get; init; }
        public string RoleName { get; set; } = string.Empty;
        public string? Description { get; set; }
        public bool IsSystemRole { get; init; }
        public string AppModuleCode { get; init; } = string.Empty;
        public int AssignedUsersCount { get; init; }
    }
}
