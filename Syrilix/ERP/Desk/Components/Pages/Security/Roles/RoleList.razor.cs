/*
 * Lists the roles of the ERP module in a server-paged grid and runs create, edit, clone and delete
 * through MudBlazor dialogs and IRoleManagerService. Permissions are loaded once on
 * initialization. Each write action reloads the grid's server data only after it succeeds, or
 * after its dialog closes without being cancelled, so the grid shows what the service holds.
 * Failures from the service are shown as error snackbars instead of being thrown.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.Authorization.Contracts.Models;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Security.Roles;

/// <summary>
/// Listado de roles: alta, edición (con sus permisos), clonado y baja.
/// </summary>
public partial class RoleList
{
    /// <summary>
    /// Passed as the module code to every role search; the clone and delete calls below do not take
    /// a module code.
    /// </summary>
    private const string AppModuleCode = "ERP";

    [Inject]
    private IRoleManagerService RoleService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    /// <summary>
    /// Used only to call ReloadServerData after a change, so it must already refer to the rendered
    /// grid when any dialog action finishes.
    /// </summary>
    private MudDataGrid<RoleResponse> _dataGrid = null!;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A failed permission load is shown in a snackbar and caught here, so initialization
            // still completes and the page renders.
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<RoleResponse>> ServerReload(GridState<RoleResponse> state, CancellationToken ct)
    {
        var request = new SearchRoleRequest();
        // Copies the grid's paging and sorting into the request, passing "Id desc" as the default
        // sort.
        request.MapState(state, defaultSort: "Id desc");

        var response = await RoleService.SearchRolesAsync(request, AppModuleCode, ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // On failure the error is shown and an empty GridData is returned, so the grid shows no
        // rows instead of throwing.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<RoleResponse>();
    }

    private Task OpenCreateDialog() => OpenRoleDialog("Nuevo Rol", null);

    private Task OpenEditDialog(Guid roleId) => OpenRoleDialog("Editar Rol", roleId);

    private async Task OpenRoleDialog(string title, Guid? roleId)
    {
        // Create and edit share one dialog and differ only in RoleId: null from OpenCreateDialog,
        // the row's id from OpenEditDialog.
        var parameters = new DialogParameters<RoleDialog> { { x => x.RoleId, roleId } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
        var dialog = await DialogService.ShowAsync<RoleDialog>(title, parameters, options);
        var result = await dialog.Result;

        // A null result or a cancel leaves the grid as it is; any other close reloads it.
        if (result is not null && !result.Canceled)
        {
            await _dataGrid.ReloadServerData();
        }
    }

    private async Task OpenCloneDialog(RoleResponse role)
    {
        var parameters = new DialogParameters<CloneRoleDialog> { { x => x.CurrentName, role.RoleName } };
        var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true };
        var dialog = await DialogService.ShowAsync<CloneRoleDialog>(string.Empty, parameters, options);
        var result = await dialog.Result;

        // Goes on only when the dialog closed with a string as its data; that string, even an
        // empty one, becomes the new role's name.
        if (result is null || result.Canceled || result.Data is not string newName)
            return;

        var response = await RoleService.CloneRoleAsync(role.RoleId, newName);
        if (response.Status)
        {
            Snackbar.Add(Err.Ui.RoleClonedSuccess, Severity.Success);
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }

    private async Task OpenDeleteDialog(Guid roleId)
    {
        // Nothing is deleted unless the confirmation returns true.
        if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, Msg.Get(Err.Dialog.ConfirmDeleteCustomRole)))
            return;

        var response = await RoleService.DeleteRoleAsync(roleId);
        if (response.Status)
        {
            Snackbar.Add(Err.Ui.RoleDeletedSuccess, Severity.Success);
            await _dataGrid.ReloadServerData();
        }
        else
        {
            Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        }
    }
}
