/*
 * Lists users in a server-paged grid fed by IUserService, after loading the current permissions on
 * initialization. If the permission load fails, the error is shown in a snackbar and the page
 * still renders.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Security.Users;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Security.User;

/// <summary>
/// Listado de usuarios: el detalle de cada uno (datos, roles y permisos efectivos) se abre en su panel lateral.
/// </summary>
public partial class Users
{
    [Inject]
    private IUserService UserService { get; set; } = null!;

    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;

    [Inject]
    private IPermissionService PermissionService { get; set; } = null!;

    private UserDetailsDrawer _detailsDrawer = null!;

    private bool _isDetailsOpen;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await PermissionService.LoadPermissionsAsync();
        }
        catch (Exception ex)
        {
            Snackbar.Add(Err.Ui.InitializeError, Severity.Error, ex.Message);
        }
    }

    private async Task<GridData<UserItem>> ServerReload(GridState<UserItem> state, CancellationToken ct)
    {
        var request = new SearchUserRequest();
        // Copies the grid's paging and sorting into the request, passing "Id desc" as the default
        // sort.
        request.MapState(state, defaultSort: "Id desc");

        var response = await UserService.SearchUsersAsync(request, ct);
        if (response.Status)
        {
            return response.ToGridData();
        }

        // On a failed search the user sees the error and the grid gets an empty GridData, so no
        // rows are shown and nothing is thrown.
        Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
        return new GridData<UserItem>();
    }
}
