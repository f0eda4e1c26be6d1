/*
 * Backs the promotions admin page: filter fields on the component feed LoadServerData, which the
 * MudDataGrid calls to fetch a page of promotions from the promotion service. Each filter change,
 * the clear action, and a successful create, edit or delete ends by asking the grid to reload,
 * which calls LoadServerData again with the current filters. Failures show as error snackbars with
 * an empty grid.
 */
using Syrilix.Authorization.Core;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Promotion;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Promotion;

[Route("/admin/promotions")]
public partial class Promotions : ComponentBase
{
	private MudDataGrid<PromotionItem>? _grid;
	private string? _searchString;
	/// <summary>
	/// Starts as "active", so the first load requests Active true and Expired false;
	/// OnClearFiltersAsync restores this value, not null.
	/// </summary>
	private string? _statusFilter = "active";
	private PromotionType? _promotionType;
	private string? _salesChannelFilter;

	[Inject]
	private IPromotionService PromotionService { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	/// <summary>
	/// Builds the search request from the filter fields and the grid state; a failed result and a
	/// thrown exception both return zero items, so the grid renders empty.
	/// </summary>
	private async Task<GridData<PromotionItem>> LoadServerData(GridState<PromotionItem> state, CancellationToken ct)
	{
		try
		{
			var searchRequest = new SearchPromotionRequest
			{
				Term = _searchString,
				PromotionType = _promotionType,
				SalesChannel = _salesChannelFilter,
			};

			// Map status filter
			switch (_statusFilter)
			{
				case "active":
					searchRequest.Active = true;
					searchRequest.Expired = false;
					break;
				// "expired" still sends Active true and differs from "active" only by Expired
				// true.
				case "expired":
					searchRequest.Active = true;
					searchRequest.Expired = true;
					break;
				case "inactive":
					searchRequest.Active = false;
					searchRequest.Expired = null;
					break;
				// Any other value, including null, sends neither flag, so no status filter is
				// applied.
				default:
					searchRequest.Active = null;
					searchRequest.Expired = null;
					break;
			}

			// Copies the grid's paging and sort state into the request, with "Id desc" passed as
			// the sort argument.
			searchRequest.MapState(state, "Id desc");

			var result = await PromotionService.SearchPromotionsAsync(searchRequest, ct);
			if (result.Status && result.Data != null)
			{
				return result.ToGridData();
			}

			Snackbar.Add(result.Error?.ErrorMessage ?? "Error al cargar promociones", Severity.Error);
			return new GridData<PromotionItem> { Items = [], TotalItems = 0 };
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			return new GridData<PromotionItem> { Items = [], TotalItems = 0 };
		}
	}

	private async Task OnSearchAsync()
	{
		// _grid may be null, so each reload here and below is skipped in that case.
		if (_grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task OnClearFiltersAsync()
	{
		_searchString = null;
		_statusFilter = "active";
		_promotionType = null;
		_salesChannelFilter = null;

		if (_grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task OnStatusChanged(string? status)
	{
		_statusFilter = status;
		if (_grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task OnPromotionTypeChanged(PromotionType? type)
	{
		_promotionType = type;
		if (_grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task OnSalesChannelChanged(string? channel)
	{
		_salesChannelFilter = channel;
		if (_grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task CreateAsync()
	{
		var parameters = new DialogParameters();
		var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true, CloseButton = true };
		var dialog = await DialogService.ShowAsync<PromotionFormDialog>("Nueva Promoción", parameters, options);
		var result = await dialog.Result;
		// Reloads only when the dialog returns a non-cancelled result.
		if (result != null && !result.Canceled && _grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task EditAsync(Guid id)
	{
		// Sends PromotionId to the same form dialog that CreateAsync opens without parameters.
		var parameters = new DialogParameters
		{
			["PromotionId"] = id,
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true, CloseButton = true };
		var dialog = await DialogService.ShowAsync<PromotionFormDialog>("Editar Promoción", parameters, options);
		var result = await dialog.Result;
		if (result != null && !result.Canceled && _grid != null)
		{
			await _grid.ReloadServerData();
		}
	}

	private async Task DeleteAsync(Guid id, string productName)
	{
		var confirm = await DialogService.ShowMessageBoxAsync(
			"Eliminar Promoción",
			$"¿Está seguro de que desea eliminar la promoción para el producto \"{productName}\"?",
			Msg.Get(Err.Dialog.BtnDelete),
			null,
			Msg.Get(Err.Dialog.BtnCancel));

		// The message box result is a nullable bool; only an explicit true deletes, while false or
		// null does nothing.
		if (confirm == true)
		{
			var result = await PromotionService.DeleteAsync(id);
			if (result.Status)
			{
				Snackbar.Add("Promoción eliminada correctamente.", Severity.Success);
				if (_grid != null)
				{
					await _grid.ReloadServerData();
				}
			}
			else
			{
				Snackbar.Add(result.Error?.ErrorMessage ?? "Error al eliminar la promoción.", Severity.Error);
			}
		}
	}
}
