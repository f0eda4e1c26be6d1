/*
 * Lists the items of one price list, identified by the PriceListId parameter, in a server-paged
 * MudDataGrid. On init it fetches the list's name. The grid calls LoadServerData, which combines
 * the current search term and the grid's paging and sort state into one search request. Create,
 * edit and delete each go through a dialog, and the grid reloads only after a confirmed,
 * successful action.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.PriceList;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.PriceList;

public partial class PriceListItems
{
	/// <summary>
	/// Read by LoadServerData; OnSearchAsync sets it before forcing a reload, so the new term
	/// applies from the first page fetched.
	/// </summary>
	private string _searchString = string.Empty;
	private string _priceListName = string.Empty;
	private MudDataGrid<PriceListItemDto>? _grid;

	[Parameter]
	public Guid PriceListId { get; set; }

	[Inject]
	private IPriceListService PriceListService { get; set; } = default!;

	[Inject]
	private IDialogService DialogService { get; set; } = default!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = default!;

	[Inject]
	private NavigationManager NavigationManager { get; set; } = default!;

	protected override async Task OnInitializedAsync()
	{
		await LoadPriceListName();
	}

	private async Task LoadPriceListName()
	{
		// If the call fails or returns no data, the name stays empty and no error is shown.
		var res = await PriceListService.GetAsync(PriceListId);
		if (res.Status && res.Data != null)
		{
			_priceListName = res.Data.Name;
		}
	}

	private async Task<GridData<PriceListItemDto>> LoadServerData(GridState<PriceListItemDto> state, CancellationToken ct)
	{
		var filters = new SearchPriceListItemRequest
		{
			PriceListId = PriceListId,
			Term = _searchString
		};

		filters.MapState(state, "Id desc");
		var res = await PriceListService.SearchPriceListItemsAsync(PriceListId, filters, ct);

		if (res.Status)
			return res.ToGridData();

		Snackbar.Add(res.Error.ErrorMessage, Severity.Error);
		// On failure the grid gets an empty result and shows no rows, after the snackbar reports
		// the error.
		return new GridData<PriceListItemDto>();
	}

	private async Task OnSearchAsync(string text)
	{
		_searchString = text;
		await _grid!.ReloadServerData();
	}

	private async Task CreateAsync()
	{
		// Same dialog as EditAsync; only the null Item and the title differ.
		var parameters = new DialogParameters 
		{ 
			{ "PriceListId", PriceListId },
			{ "Item", null } 
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<PriceListItemFormDialog>("Agregar Producto", parameters, options);
		var result = await dialog.Result;

		// A canceled dialog leaves the grid as it is, with no refetch.
		if (result is { Canceled: false })
		{
			await _grid!.ReloadServerData();
		}
	}

	private async Task EditAsync(PriceListItemDto item)
	{
		var parameters = new DialogParameters 
		{ 
			{ "PriceListId", PriceListId },
			{ "Item", item } 
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true };
		var dialog = await DialogService.ShowAsync<PriceListItemFormDialog>("Editar Producto", parameters, options);
		var result = await dialog.Result;

		if (result is { Canceled: false })
		{
			await _grid!.ReloadServerData();
		}
	}

	private async Task DeleteAsync(Guid id)
	{
		var parameters = await DialogService.ShowMessageBoxAsync(
			Err.Dialog.ConfirmDeleteTitle,
			"¿Está seguro que desea eliminar este producto de la lista?",
			yesText: Err.Dialog.BtnDelete,
			cancelText: Err.Dialog.BtnCancel);

		// The box returns bool?, so both a dismissal (null) and cancel (false) skip the delete.
		if (parameters == true)
		{
			var response = await PriceListService.DeleteItemAsync(PriceListId, id);
			if (response.Status)
			{
				Snackbar.Add("Producto eliminado", Severity.Success);
				await _grid!.ReloadServerData();
			}
			else
			{
				// The grid is not reloaded on failure, so the item stays listed.
				Snackbar.Add(response.Message, Severity.Error);
			}
		}
	}

	private void GoBack()
	{
		NavigationManager.NavigateTo("/admin/price-lists");
	}
}
