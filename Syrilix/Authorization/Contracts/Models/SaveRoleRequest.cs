/*
 * Role save payload: name, optional description, app or module code and an optional RoleId.
 */
namespace Syrilix.Authorization.Contracts.Models
{
    public record SaveRoleRequest
    {
        public Guid? RoleId { get; init; }
        public string RoleName { get; set; } = string.Empty;
        public string? Description { get; set; }
        public string AppModuleCode { get; set; } = string.Empty;
    }
}
