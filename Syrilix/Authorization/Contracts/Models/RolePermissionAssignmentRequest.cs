/*
 * Pairs one permission key, fixed at initialization, with five settable Allow flags matching the
 * PermissionFlags bits.
 */
namespace Syrilix.Authorization.Contracts.Models;

public record RolePermissionAssignmentRequest
{
    public string PermissionKey { get; init; } = string.Empty;
    public bool AllowRead { get; set; }
    public bool AllowCreate { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    public bool AllowExport { get; set; }
}
