/*
 * Reports one role permission: its key, module and action, plus IsBound and five Allow flags.
 * IsBound starts as true and reads false only after it is set.
 */
namespace Syrilix.Authorization.Contracts.Models;

public record RolePermissionResponse
{
    public string PermissionKey { get; init; } = string.Empty;
    public string Module { get; init; } = string.Empty;
    public string Action { get; init; } = string.Empty;

    public bool IsBound { get; set; } = true;
    public bool AllowRead { get; set; }
    public bool AllowCreate { get; set; }
    public bool AllowEdit { get; set; }
    public bool AllowDelete { get; set; }
    public bool AllowExport { get; set; }
}
