/*
 * Drives a client list page whose MudDataGrid gets each page from IClientService through
 * ServerReload, filtered by the free text in _searchString. Permissions are loaded on init, and a
 * failure there only shows a snackbar, so the page still renders. Searching and a successful
 * delete both call _dataGrid.ReloadServerData, which runs ServerReload again. The customer-account
 * and special-price actions leave the page by navigating with the client id rather than opening
 * dialogs.
 */
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Client;

/// <summary>
/// Listado de clientes: búsqueda por texto, acceso a la cuenta corriente y a los precios especiales de cada cliente, y baja.
/// </summary>
public partial class Clients
{
	[Inject]
	private IClientService ClientService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private IPermissionService PermissionService { get; set; } = null!;

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	/// <summary>
	/// The search and delete handlers dereference this field, so they depend on it holding the
	/// rendered grid.
	/// </summary>
	private MudDataGrid<ClientItem> _dataGrid = null!;

	/// <summary>
	/// ServerReload reads this value each time it runs, so editing it changes nothing until
	/// OnSearchAsync triggers a reload.
	/// </summary>
	private string? _searchString = null;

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

	private async Task<GridData<ClientItem>> ServerReload(GridState<ClientItem> state, CancellationToken ct)
	{
		var request = new SearchClientRequest
		{
			Name = _searchString
		};

		// Copies the grid's paging and sorting state onto the request, passing "Id desc" as
		// defaultSort.
		request.MapState(state, defaultSort: "Id desc");

		var response = await ClientService.SearchClientsAsync(request, ct);

		if (response.Status)
		{
			return response.ToGridData();
		}

		// On failure the grid gets an empty GridData instead of an exception, and the error text
		// goes to the snackbar.
		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<ClientItem>();
	}

	private Task OnSearchAsync() => _dataGrid.ReloadServerData();

	private void OpenCustomerAccount(Guid clientId) => Navigation.NavigateTo($"/finance/customer-account/{clientId}");

	private void OpenSpecialPrices(Guid clientId) => Navigation.NavigateTo($"/admin/clients/{clientId}/special-prices");

	private async Task OpenDeleteDialog(Guid clientId)
	{
		// Nothing is sent to the service unless the confirmation dialog returns true.
		if (!await DialogService.ConfirmDeleteAsync(Err.Dialog.ConfirmDeleteTitle, "¿Está seguro de que desea eliminar este cliente?"))
			return;

		var response = await ClientService.DeleteClientAsync(clientId);
		if (response.Status)
		{
			Snackbar.Add("Cliente eliminado correctamente", Severity.Success);
			// The grid reloads only after a successful delete, so on failure the rows on screen
			// stay as they were.
			await _dataGrid.ReloadServerData();
		}
		else
		{
			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		}
	}
}
