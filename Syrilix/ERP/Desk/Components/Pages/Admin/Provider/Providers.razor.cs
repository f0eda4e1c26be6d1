/*
 * Lists suppliers in a server-paged grid whose filter values live in ProviderGridState, not in
 * this component. Name, CUIT, status and the only-debtors flag are read from it at each
 * ServerReload. The status and debtor toggles write into that state and reload at once, while text
 * search waits for OnSearchAsync. Create and edit open ProviderFormDialog with a null or given id
 * and reload on a non-cancelled result. Delete confirms first and reloads on success.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Provider;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Provider;

/// <summary>
/// Listado de proveedores con los filtros de <see cref="ProviderGridState"/>; alta, edición y baja con <see cref="ProviderFormDialog"/>.
/// </summary>
public partial class Providers
{
	[Inject]
	private IProviderService ProviderService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private IPermissionService PermissionService { get; set; } = null!;

	private MudDataGrid<ProviderItem> _dataGrid = null!;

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

	private async Task<GridData<ProviderItem>> ServerReload(GridState<ProviderItem> state, CancellationToken ct)
	{
		// Every filter comes from ProviderGridState at call time, so the request reflects whatever
		// that state holds when the grid reloads.
		var request = new SearchProviderRequest
		{
			Name = ProviderGridState.SearchName,
			Cuit = ProviderGridState.SearchCuit,
			Active = ProviderGridState.Status,
			OnlyDebtors = ProviderGridState.OnlyDebtors
		};

		// Copies paging and sorting from the grid state, with "Id desc" passed as defaultSort.
		request.MapState(state, defaultSort: "Id desc");

		var response = await ProviderService.SearchProvidersAsync(request, ct);

		if (response.Status)
		{
			return response.ToGridData();
		}

		// A failed search shows the error and returns an empty GridData.
		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<ProviderItem>();
	}

	private Task OnSearchAsync() => _dataGrid.ReloadServerData();

	private async Task OnStatusChanged(bool? status)
	{
		// The nullable status is stored as is and sent as Active on the reload that follows.
		ProviderGridState.Status = status;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnOnlyDebtorsChanged(bool onlyDebtors)
	{
		// Stored before the reload so that ServerReload picks up the new flag.
		ProviderGridState.OnlyDebtors = onlyDebtors;
		await _dataGrid.ReloadServerData();
	}

	private async Task OpenCreateDialog()
	{
		var parameters = new DialogParameters<ProviderFormDialog>
			{
				{ x => x.ProviderId, null }
			};

		var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
		var dialog = await DialogService.ShowAsync<ProviderFormDialog>("Nuevo Proveedor", parameters, options);
		var result = await dialog.Result;

		// A null or cancelled result skips the reload.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenEditDialog(Guid providerId)
	{
		var parameters = new DialogParameters<ProviderFormDialog>
			{
				{ x => x.ProviderId, providerId }
			};

		var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
		var dialog = await DialogService.ShowAsync<ProviderFormDialog>("Editar Proveedor", parameters, options);
		var result = await dialog.Result;

		// As with create, only a non-cancelled result reloads the grid.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenDeleteDialog(Guid providerId)
	{
		// The delete call runs only after confirmation.
		if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar este proveedor?"))
			return;

		var response = await ProviderService.DeleteProviderAsync(providerId);
		if (response.Status)
		{
			Snackbar.Add("Proveedor eliminado correctamente", Severity.Success);
			// The grid reloads only on success, so a failed delete leaves the rows as they were.
			await _dataGrid.ReloadServerData();
		}
		else
		{
			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		}
	}
}
