/*
 * Runs a stock movement log page: a server-paged MudDataGrid loads movements through the stock
 * client, using one shared filter request that the filter controls edit, and the date range is
 * turned into UTC bounds on every load. Selecting a row opens a details drawer, and searching or
 * clearing filters closes it and reloads the grid. Both exports check an export permission first.
 * They then rerun the current filters as one large request and turn each movement into text cells.
 * The result goes to the browser through a JS download function, either as a semicolon-separated
 * CSV or as a PDF built by the report service.
 */
using System.Text;
using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Stock;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Shared;
using Syrilix.ERP.Models.Stock;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Stock;

public partial class StockLog
{
	[Inject] private IStockClientService StockClient { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IPermissionService PermissionService { get; set; } = default!;
	[Inject] private IReportService ReportService { get; set; } = default!;
	[Inject] private IJSRuntime JSRuntime { get; set; } = default!;

	private MudDataGrid<SearchStockMovementResponse> _grid = default!;
	/// <summary>
	/// One request object is reused across loads. The filter controls write into it, and
	/// LoadServerData overwrites its paging, sort and date fields each time.
	/// </summary>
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
		// Paging and sorting come from the grid state, with "Timestamp desc" passed alongside for
		// the default ordering.
		_filterRequest.MapState(state, "Timestamp desc");
		// Both bounds are recomputed from _dateRange on every load, so a null range or a missing
		// end clears that bound.
		_filterRequest.FromDate = _dateRange?.Start?.ToLocalUtcStart();
		_filterRequest.ToDate = _dateRange?.End?.ToLocalUtcEndInclusive();
		var response = await StockClient.SearchStockMovementsAsync(_filterRequest);
		return response.ToGridData<SearchStockMovementResponse>();
	}

	/// <summary>
	/// These are sort-key selectors for the grid columns; they return object so any value type can
	/// be used as a key.
	/// </summary>
	private readonly Func<SearchStockMovementResponse, object> _sortByDate = x => x.Timestamp;
	private readonly Func<SearchStockMovementResponse, object> _sortByProduct = x => x.ProductName;
	private readonly Func<SearchStockMovementResponse, object> _sortByType = x => x.MovementTypeName;

	private async Task OnSearchAsync()
	{
		// The drawer is closed and the selection dropped, since the selected movement may not be
		// on the reloaded page.
		_isDrawerOpen = false;
		_selectedMovement = null;
		// _grid stays null until the grid has rendered and its reference has been captured.
		if (_grid != null)
			await _grid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		_isDrawerOpen = false;
		_selectedMovement = null;
		// Only the filter fields are reset here; paging and sort are refreshed by the grid through
		// LoadServerData.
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

	/// <summary>
	/// Word-style and code-style type names map to the same colour, so "BUY" and "Purchase" both
	/// give Success. Any name not listed returns Color.Default.
	/// </summary>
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
		// Both exports check this same permission before any data is requested.
		if (!PermissionService.HasPermission("ERP_INV_MOV_LOG", PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar movimientos de stock.", Severity.Error);
			return;
		}
		try
		{
			// A null result means there was nothing to export, and LoadExportDataAsync has already
			// shown the warning.
			var data = await LoadExportDataAsync();
			if (data is null)
				return;

			// Excel abre el CSV separado por ';' (configuración regional es-AR); BOM para los acentos
			var csv = string.Join("\r\n", data.Value.Rows.Prepend(data.Value.Headers)
				.Select(row => string.Join(";", row.Select(cell => "\"" + cell.Replace("\"", "\"\"") + "\""))));
			// Every cell is quoted and inner quotes are doubled, so 5"x becomes "5""x". The UTF-8
			// preamble is placed before the text bytes.
			var bytes = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv)).ToArray();
			var fileName = $"Movimientos_Stock_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
			await JSRuntime.InvokeVoidAsync("fileDownload.downloadFile", bytes, fileName, "text/csv");
			Snackbar.Add(Err.Ui.ExcelGenerated, Severity.Success);
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ExportExcelError, Severity.Error, ex.Message);
		}
	}

	private async Task ExportToPdfAsync()
	{
		if (!PermissionService.HasPermission("ERP_INV_MOV_LOG", PermissionAction.Export))
		{
			Snackbar.Add("No tiene permisos para exportar movimientos de stock.", Severity.Error);
			return;
		}
		try
		{
			// This notice is shown first, because the wait covers both the data query and the PDF
			// generation.
			Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);
			var data = await LoadExportDataAsync();
			if (data is null)
				return;

			var pdfBytes = await ReportService.GenerateGenericListPdfAsync(
				"stock-movements",
				"MOVIMIENTOS DE STOCK",
				"Movimientos_Stock",
				data.Value.Headers,
				data.Value.Rows);

			// A null or zero-length result counts as a failed generation.
			if (pdfBytes is not null && pdfBytes.Length > 0)
			{
				var fileName = $"Movimientos_Stock_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
				await JSRuntime.InvokeVoidAsync("fileDownload.downloadFile", pdfBytes, fileName, "application/pdf");
				Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
			}
			else
			{
				Snackbar.Add(Err.Ui.PdfGenerateError, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ExportPdfError, Severity.Error, ex.Message);
		}
	}

	/// <summary>Los movimientos con los filtros actuales, como cabeceras y filas de la grilla; null si no hay nada que exportar.</summary>
	private async Task<(List<string> Headers, List<List<string>> Rows)?> LoadExportDataAsync()
	{
		// A separate request copies the current filters, so the grid's paging fields are left
		// untouched. Its date bounds are worked out the same way as in LoadServerData.
		var request = new SearchStockMovementRequest
		{
			FromDate = _dateRange?.Start?.ToLocalUtcStart(),
			ToDate = _dateRange?.End?.ToLocalUtcEndInclusive(),
			WarehouseId = _filterRequest.WarehouseId,
			ProductId = _filterRequest.ProductId,
			ProductSearchTerm = _filterRequest.ProductSearchTerm,
			IncludeBarcode = _filterRequest.IncludeBarcode,
			MovementType = _filterRequest.MovementType,
			Reference = _filterRequest.Reference,
			OrderBy = "Timestamp desc"
		};
		// The export fetches a single page of up to 10000 movements, newest first.
		request.PageSize = 10000;

		var response = await StockClient.SearchStockMovementsAsync(request);
		// A null response, a false Status or missing Data is treated the same as an empty result.
		var items = response != null && response.Status && response.Data != null ? response.Data.Items : new List<SearchStockMovementResponse>();
		if (!items.Any())
		{
			Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "movimientos");
			return null;
		}

		List<string> headers = new()
		{
			"Fecha", "Producto", "Depósito", "Tipo", "Cantidad", "Previo", "Final", "Motivo / Referencia", "Usuario"
		};
		// Cells follow the header order. The product code is appended only when it is positive,
		// giving "Name (Cód: 12)". The last text column uses Observations and falls back to
		// Reference when the observations are blank.
		List<List<string>> rows = items.Select(m => new List<string>
		{
			m.Timestamp.ToLocalTime().ToString("dd/MM/yyyy HH:mm"),
			m.ProductCode > 0 ? $"{m.ProductName ?? string.Empty} (Cód: {m.ProductCode})" : m.ProductName ?? string.Empty,
			m.WarehouseName ?? string.Empty,
			m.MovementTypeName ?? string.Empty,
			UnitHelper.FormatQuantity(m.Quantity, m.UnitName),
			UnitHelper.FormatQuantity(m.BalanceBefore, m.UnitName),
			UnitHelper.FormatQuantity(m.BalanceAfter, m.UnitName),
			string.IsNullOrWhiteSpace(m.Observations) ? m.Reference ?? string.Empty : m.Observations,
			m.UserName ?? string.Empty
		}).ToList();
		return (headers, rows);
	}
}
