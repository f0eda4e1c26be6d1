/*
 * Stock serial number list page: a server-side grid whose rows come from the serial number search
 * service, filtered by the number, a product search term and the include-barcode flag. Permissions
 * load once at initialization. Search and clear-filter actions reload the grid, as does a create
 * or edit dialog that closes without cancel. The traceability dialog only shows data and triggers
 * no reload.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Stock.SerialNumber;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

[Route("/stock/serials")]
public partial class SerialNumbers : ComponentBase
{
	[Inject]
	private ISerialNumberService SerialNumberService { get; set; } = null!;
	[Inject]
	private IPermissionService PermissionService { get; set; } = null!;
	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		await PermissionService.LoadPermissionsAsync();
	}

	/// <summary>
	/// Must hold the rendered grid before any reload method runs; null! only silences the nullable
	/// warning.
	/// </summary>
	MudDataGrid<SerialNumberSummaryDto> _dataGrid = null!;

	private string? _searchString;
	private string? _productSearchTerm;
	private bool _includeBarcode;

	/// <summary>
	/// Runs on every grid reload and reads the filter fields at call time, so changes take effect
	/// only on the next reload.
	/// </summary>
	private async Task<GridData<SerialNumberSummaryDto>> ServerReload(GridState<SerialNumberSummaryDto> state, CancellationToken ct)
	{
		var request = new SearchSerialNumberRequest
		{
			Number = _searchString,
			ProductId = null,
			ProductSearchTerm = _productSearchTerm,
			IncludeBarcode = _includeBarcode
		};
		// Copies the grid's paging and sorting state into the request, passing "Id desc" as the
		// ordering argument.
		request.MapState(state, "Id desc");
		var response = await SerialNumberService.SearchSerialNumbersAsync(request);
		if (response.Status)
		{
			return response.ToGridData();
		}
		else
		{
			Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			// On failure the grid gets empty data instead of an exception.
			return new GridData<SerialNumberSummaryDto>();
		}
	}

	private Task OnSearchAsync()
	{
		return _dataGrid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		_searchString = null;
		_productSearchTerm = null;
		_includeBarcode = false;
		await _dataGrid.ReloadServerData();
	}

	private async Task OpenCreateDialog()
	{
		var parameters = new DialogParameters
		{
			["SerialNumberId"] = null
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<SerialNumberFormDialog>("Nuevo Número de Serie", parameters, options);
		var result = await dialog.Result;

		// A null or canceled result leaves the grid untouched.
		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenTraceabilityDialog(string number)
	{
		var parameters = new DialogParameters
		{
			["SerialNumber"] = number
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};

		await DialogService.ShowAsync<SerialTraceabilityDialog>("Trazabilidad del Número de Serie", parameters, options);
	}

	private async Task OpenEditDialog(Guid serialNumberId)
	{
		var parameters = new DialogParameters
		{
			["SerialNumberId"] = serialNumberId
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Medium,
			FullWidth = true
		};

		var dialog = await DialogService.ShowAsync<SerialNumberFormDialog>("Editar Número de Serie", parameters, options);
		var result = await dialog.Result;

		if (result is not null && !result.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}
}
