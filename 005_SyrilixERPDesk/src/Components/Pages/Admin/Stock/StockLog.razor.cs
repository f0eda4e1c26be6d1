using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Stock;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Stock;

public partial class StockLog
{
	[Inject] private IStockClientService StockClient { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IPermissionService PermissionService { get; set; } = default!;

	private MudDataGrid<SearchStockMovementResponse> _grid = default!;
	private readonly SearchStockMovementRequest _filterRequest = new();
	private DateRange? _dateRange;
	private SearchStockMovementResponse? _selectedMovement;
	private bool _isDrawerOpen;

	private void OpenMovementDetails(SearchStockMovementResponse movement)
	{
		_selectedMovement = movement;
		_isDrawerOpen = true;
	}

	private async Task<GridData<SearchStockMovementResponse>> LoadServerData(GridState<SearchStockMovementResponse> state, CancellationToken ct)
	{
		_filterRequest.MapState(state, "Timestamp desc");
		_filterRequest.FromDate = _dateRange?.Start?.ToLocalUtcStart();
		_filterRequest.ToDate = _dateRange?.End?.ToLocalUtcEndInclusive();
		var response = await StockClient.SearchStockMovementsAsync(_filterRequest);
		return response.ToGridData<SearchStockMovementResponse>();
	}

	private readonly Func<SearchStockMovementResponse, object> _sortByDate = x => x.Timestamp;
	private readonly Func<SearchStockMovementResponse, object> _sortByProduct = x => x.ProductName;
	private readonly Func<SearchStockMovementResponse, object> _sortByType = x => x.MovementTypeName;

	private async Task OnSearchAsync()
	{
		_isDrawerOpen = false;
		_selectedMovement = null;
		if (_grid != null)
			await _grid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		_isDrawerOpen = false;
		_selectedMovement = null;
		_dateRange = null;
		_filterRequest.WarehouseId = null;
		_filterRequest.ProductId = null;
		_filterRequest.ProductSearchTerm = null;
		_filterRequest.IncludeBarcode = false;
		_filterRequest.MovementType = null;
		_filterRequest.Reference = null;
		if (_grid != null)
			await _grid.ReloadServerData();
	}

	private Color GetMovementTypeColor(string type)
	{
		switch (type)
		{
			case "Purchase":
			case "BUY":
				return Color.Success;
			case "Sale":
			case "SELL":
				return Color.Error;
			case "Ticket":
				return Color.Error;
			case "Budget":
				return Color.Warning;
			case "ADJ_IN":
			case "ManualAdjustment":
			case "ADJ_OUT":
				return Color.Info;
			case "TransferIn":
			case "TRANSFER_IN":
				return Color.Success;
			case "TransferOut":
			case "TRANSFER_OUT":
				return Color.Error;
			case "Production":
				return Color.Primary;
			case "PhysicalInventory":
				return Color.Dark;
			case "Expiration":
				return Color.Error;
			default:
				return Color.Default;
		}
	}

	private async Task ExportToExcelAsync()
	{
		if (!PermissionService.HasPermission("ERP_INV_MOV_LOG", PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar movimientos de stock.", Severity.Error);
			return;
		}
		await Task.Delay(500);
		Snackbar.Add("Exporting to Excel... (Feature skeleton active)", Severity.Info);
	}

	private async Task ExportToPdfAsync()
	{
		if (!PermissionService.HasPermission("ERP_INV_MOV_LOG", PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar movimientos de stock.", Severity.Error);
			return;
		}
		await Task.Delay(500);
		Snackbar.Add("Exporting to PDF... (Feature skeleton active)", Severity.Info);
	}
}
