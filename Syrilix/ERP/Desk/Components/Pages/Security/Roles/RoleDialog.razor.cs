/*
 * Edits a role in a dialog: the available ERP-module permissions are loaded first and, for an
 * existing role, its name, description, system flag and assigned permission flags are laid over
 * that list. The same _permissions list is then edited through the form and sent on save. Save
 * creates or updates the role, assigns permissions unless it is a system role, and closes the
 * dialog with a true result.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.ERP.Models;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Security.Roles;

public partial class RoleDialog
{
    private bool _isValid = true;
    private string[] _errors = [];
    private MudForm _form = null!;
    /// <summary>
    /// Replaced by LoadRoleData for existing roles, so any edits made before loading finishes are
    /// discarded.
    /// </summary>
    private SaveRoleRequest _role = new();
    private List<RolePermissionResponse> _permissions = [];
    private bool _isSaving = false;
    private bool _isLoadingPermissions = false;
    private const string AppModuleCode = "ERP";

    [CascadingParameter]
    IMudDialogInstance MudDialog { get; set; } = default!;

    [Parameter]
    public Guid? RoleId { get; set; }

    [Inject] private IRoleManagerService RoleService { get; set; } = default!;
    [Inject] private ISnackbar Snackbar { get; set; } = default!;

    /// <summary>
    /// Both a null id and Guid.Empty count as a new role, so either creates a role rather than
    /// updating one.
    /// </summary>
    private bool IsNew => RoleId == null || RoleId == Guid.Empty;

    protected override async Task OnInitializedAsync()
    {
        _isLoadingPermissions = true;

        try
        {
            // Cargar permisos disponibles para el aplicativo
            var permsRes = await RoleService.GetAvailablePermissionsAsync(AppModuleCode);
            if (permsRes.Status)
            {
                // Each entry gets only key, module and action, so every Allow flag starts at its
                // default until LoadRoleData copies the assigned values.
                _permissions = [.. permsRes.Data.Select(ap => new RolePermissionResponse
                {
                    PermissionKey = ap.PermissionKey,
                    Module = ap.Module,
                    Action = ap.Action
                })];

                // Role data loads only after the permission list exists, because LoadRoleData
                // updates entries in _permissions and has nothing to match against otherwise.
                if (!IsNew)
                {
                    await LoadRoleData();
                }
            }
            else
            {
                Snackbar.Add(permsRes.Message ?? "No se pudieron cargar los permisos disponibles.", Severity.Warning);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.LoadPermissionsError, Severity.Error, ex.Message);
        }
        finally
        {
            // Runs after success, failure or an exception, so the loading state is always cleared.
            _isLoadingPermissions = false;
        }
    }

    private bool IsSystemRole { get; set; } = false;

    private async Task LoadRoleData()
    {
        var roleRes = await RoleService.GetRoleAsync(RoleId!.Value);
        if (roleRes.Status && roleRes.Data is not null)
        {
            var role = roleRes.Data;
            _role = new SaveRoleRequest
            {
                RoleName = role.RoleName,
                Description = role.Description
            };
            // This is the only place IsSystemRole is set, so it stays false for new roles.
            IsSystemRole = role.IsSystemRole;

            // Cargar permisos actuales
            var permRes = await RoleService.GetRolePermissionsAsync(RoleId!.Value);
            if (permRes.Status && permRes.Data is not null)
            {
                foreach (var perm in _permissions)
                {
                    // Matching is by PermissionKey and the first match wins. Assigned keys missing
                    // from the available list are never added to _permissions.
                    var assignedPerm = permRes.Data.FirstOrDefault(ap => ap.PermissionKey == perm.PermissionKey);
                    if (assignedPerm is not null)
                    {
                        perm.AllowRead = assignedPerm.AllowRead;
                        perm.AllowCreate = assignedPerm.AllowCreate;
                        perm.AllowEdit = assignedPerm.AllowEdit;
                        perm.AllowDelete = assignedPerm.AllowDelete;
                        perm.AllowExport = assignedPerm.AllowExport;
                    }
                }
            }
        }
    }

    private async Task Save()
    {
        // Stops a second save from starting while the first is still awaiting the service.
        if (_isSaving) return;
        await _form.ValidateAsync();
        if (!_isValid) return;

        _isSaving = true;
        // The module code is set here because LoadRoleData copies only the name and description
        // into _role.
        _role.AppModuleCode = AppModuleCode;
        try
        {
            ServiceResponse<RoleResponse> roleRes;
            if (IsNew)
                roleRes = await RoleService.CreateRoleAsync(_role);
            else
                roleRes = await RoleService.UpdateRoleAsync(RoleId!.Value, _role);

            if (roleRes.Status)
            {
                // A new role's id is read from the create response, while an update reuses the
                // dialog's RoleId.
                var roleId = IsNew ? roleRes.Data!.RoleId : RoleId!.Value;

                // Guardar permisos solo si el rol NO es de sistema
                if (!IsSystemRole && _permissions.Any())
                {
                    var assignments = _permissions.Select(p => new RolePermissionAssignmentRequest
                    {
                        PermissionKey = p.PermissionKey,
                        AllowRead = p.AllowRead,
                        AllowCreate = p.AllowCreate,
                        AllowEdit = p.AllowEdit,
                        AllowDelete = p.AllowDelete,
                        AllowExport = p.AllowExport
                    }).ToList();

                    var permResponse = await RoleService.AssignPermissionsAsync(roleId, assignments);
                    if (!permResponse.Status)
                    {
                         Snackbar.Add(Err.Ui.RoleSavedPermissionsError, Severity.Warning);
                    }
                }

                // This message and the close also happen after a permission-assignment warning,
                // because only the role call's status decides the outcome.
                Snackbar.Add(Err.Ui.RoleSavedSuccess, Severity.Success);
                MudDialog.Close(DialogResult.Ok(true));
            }
            else
            {
                Snackbar.Add(roleRes.Message ?? "Error al guardar rol", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
        }
        finally
        {
            _isSaving = false;
        }
    }

    private Task Cancel()
    {
        // Closes the dialog as canceled, so the caller does not get the Ok(true) result that Save
        // returns.
        MudDialog.Cancel();
        return Task.CompletedTask;
    }
}
