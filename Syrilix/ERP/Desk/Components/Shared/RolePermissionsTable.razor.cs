using Syrilix.Authorization.Contracts.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared;

/// <summary>
/// Table of a role's permissions (read/create/edit/delete/export per permission key), grouped by module.
/// Edits the given <see cref="RolePermissionResponse"/> items in place unless <see cref="ReadOnly"/>.
/// </summary>
public partial class RolePermissionsTable : ComponentBase
{
    [Parameter] public List<RolePermissionResponse> Permissions { get; set; } = [];
    [Parameter] public bool IsLoading { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public bool ShowHeaderActions { get; set; }

    /// <summary>
    /// Rows are grouped by Module, and the group headers cannot be indented or collapsed.
    /// </summary>
    private readonly TableGroupDefinition<RolePermissionResponse> _groupDefinition = new()
    {
        GroupName = "Módulo",
        Indentation = false,
        Expandable = false,
        Selector = p => p.Module
    };

    /// <summary>
    /// Writes all five flags on every row of the caller's list in place; no copy is made.
    /// </summary>
    private void SetAll(bool value)
    {
        foreach (var p in Permissions)
        {
            p.AllowRead = value;
            p.AllowCreate = value;
            p.AllowEdit = value;
            p.AllowDelete = value;
            p.AllowExport = value;
        }
    }
}
