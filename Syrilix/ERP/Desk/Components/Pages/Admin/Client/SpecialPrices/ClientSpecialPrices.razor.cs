/*
 * Shows one client's special prices in a server-paged MudBlazor grid, with search, create, edit
 * and delete. The grid calls LoadServerData, which builds a search request from the ClientId
 * parameter and the stored search text. Each successful change, and each new search, reloads the
 * grid so LoadServerData runs again. Service failures appear as error snackbars.
 */
namespace Syrilix.ERP.Desk.Components.Pages.Admin.Client.SpecialPrices;

using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.ClientSpecialPrice;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Threading;
using System.Threading.Tasks;

public partial class ClientSpecialPrices : ComponentBase
{
	[Inject]
	private IClientSpecialPriceService ClientSpecialPriceService { get; set; } = null!;
	[Inject]
	private IDialogService DialogService { get; set; } = null!;
	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Parameter]
	public Guid ClientId { get; set; }

	/// <summary>
	/// Declared non-null but starts null; every reload below dereferences it.
	/// </summary>
	private MudDataGrid<ClientSpecialPriceSummaryDto> _grid = null!;
	/// <summary>
	/// Kept between loads so paging and sorting reuse the last search term.
	/// </summary>
	private string _searchString = string.Empty;

	private async Task<GridData<ClientSpecialPriceSummaryDto>> LoadServerData(GridState<ClientSpecialPriceSummaryDto> state, CancellationToken ct)
	{
		var request = new SearchClientSpecialPriceRequest
		{
			Active = null,
			ClientId = ClientId,
			SearchTerm = _searchString
		};
		request.MapState(state, "Id desc");
		var response = await ClientSpecialPriceService.SearchSpecialPricesAsync(request);
		if (response.Status)
		{
			return response.ToGridData();
		}

		// On failure an empty GridData is returned so the grid shows no rows.
		Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
		return new GridData<ClientSpecialPriceSummaryDto>();
	}

	private async Task OnSearchAsync(string text)
	{
		// Stored before reloading because LoadServerData reads this field, not the argument.
		_searchString = text;
		await _grid.ReloadServerData();
	}

	private async Task CreateAsync()
	{
		// Create and edit open the same dialog; they differ only in Item, null here versus the
		// chosen row in EditAsync.
		var parameters = new DialogParameters
		{
			["Item"] = null,
			["ClientId"] = ClientId
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
		var dialog = await DialogService.ShowAsync<ClientSpecialPriceFormDialog>("Nuevo Precio Especial", parameters, options);
		var result = await dialog.Result;
		// Reload only when the dialog closed without cancelling.
		if (result != null && !result.Canceled)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task EditAsync(ClientSpecialPriceSummaryDto item)
	{
		var parameters = new DialogParameters
		{
			["Item"] = item,
			["ClientId"] = ClientId
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true };
		var dialog = await DialogService.ShowAsync<ClientSpecialPriceFormDialog>("Editar Precio Especial", parameters, options);
		var result = await dialog.Result;
		if (result != null && !result.Canceled)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task DeleteAsync(Guid id)
	{
		var confirm = await DialogService.ShowMessageBoxAsync(
			Err.Dialog.ConfirmDeleteTitle,
			"¿Está seguro que desea eliminar este precio especial?",
			yesText: Err.Dialog.BtnDelete,
			cancelText: Err.Dialog.BtnCancel
		);

		// The result is a nullable bool, so a dismissed box (null) counts as no, like cancel.
		if (confirm == true)
		{
			var response = await ClientSpecialPriceService.DeleteSpecialPriceAsync(id);
			if (response.Status)
			{
				Snackbar.Add("Precio especial eliminado", Severity.Success);
				await _grid.ReloadServerData();
			}
			else
			{
				// On failure the grid is left as it was.
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
	}
}
