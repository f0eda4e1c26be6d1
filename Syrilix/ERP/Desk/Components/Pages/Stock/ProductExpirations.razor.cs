/*
 * Shows product lots and their expiration dates in a server-paged MudDataGrid, with filters for
 * product, search text, date range and expiry status. Each filter handler updates the component's
 * filter fields and then reloads the grid. The reload goes through ServerReload, which builds a
 * SearchExpirationRequest from those fields and keeps the returned page in _expirations. Create,
 * edit and delete dialogs reload the grid once they succeed. ExportToPdf re-runs the same filter
 * for up to 5000 rows and falls back to the cached page. Ctrl+N opens the create dialog; it is
 * registered after the first render and unregistered on dispose.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Admin.ProductExpiration;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Authorization.Contracts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Stock;

[Route("/product-expirations")]
public partial class ProductExpirations : ComponentBase, IAsyncDisposable
{
	[Inject] private IProductExpirationService ExpirationService { get; set; } = null!;
	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private IPermissionService PermissionService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;
	[Inject] private IDialogService DialogService { get; set; } = null!;
	[Inject] private IReportService ReportService { get; set; } = null!;
	[Inject] private IJSRuntime JSRuntime { get; set; } = null!;
	[Inject] protected IHotkeyService HotkeyService { get; set; } = null!;

	/// <summary>
	/// Stays null! until the grid is attached; all reload handlers except OnDateRangeChangedAsync
	/// dereference it without a check.
	/// </summary>
	private MudDataGrid<ExpirationSummaryDto> _dataGrid = null!;
	/// <summary>
	/// Holds the items of the most recently loaded page only. Every reload replaces it and a failed
	/// search empties it. ExportToPdf uses it as both its emptiness check and its fallback data.
	/// </summary>
	private List<ExpirationSummaryDto> _expirations = [];

	protected override async Task OnInitializedAsync()
	{
		// Permissions are loaded here so that the HasPermission check in ExportToPdf has data to
		// read.
		await PermissionService.LoadPermissionsAsync();
	}

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		if (firstRender)
		{
			// Registering only on the first render avoids adding the same Ctrl+N binding on every
			// re-render; DisposeAsync removes the same key pair.
			await HotkeyService.RegisterHotkeyAsync("n", "ctrl", OpenCreateDialog);
		}
	}

	public async ValueTask DisposeAsync()
	{
		await HotkeyService.UnregisterHotkeyAsync("n", "ctrl");
	}

	// Filtros
	private Guid? _selectedProductId = null;
	/// <summary>
	/// These filter fields are read by both ServerReload and ExportToPdf, so the grid and the PDF
	/// apply the same criteria.
	/// </summary>
	private string? _searchTerm = null;
	private bool _includeBarcode = false;
	private DateRange _dateRange = new(null, null);
	private bool _expired = false;
	private bool _expiringSoon = false;

	private Task OnSearchAsync()
	{
		return _dataGrid.ReloadServerData();
	}

	private async Task OnProductSelected(Guid? productId)
	{
		_selectedProductId = productId;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnExpiredChanged(bool value)
	{
		_expired = value;
		// Expired and expiring-soon are mutually exclusive: turning one on clears the other, while
		// turning one off leaves the other unchanged.
		if (value) _expiringSoon = false;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnExpiringSoonChanged(bool value)
	{
		_expiringSoon = value;
		if (value) _expired = false;
		await _dataGrid.ReloadServerData();
	}

	private async Task OnClearFiltersAsync()
	{
		_selectedProductId = null;
		_searchTerm = null;
		_includeBarcode = false;
		_dateRange = new(null, null);
		_expired = false;
		_expiringSoon = false;
		await _dataGrid.ReloadServerData();
	}

	private async Task<GridData<ExpirationSummaryDto>> ServerReload(GridState<ExpirationSummaryDto> state, CancellationToken ct)
	{
		try
		{
			// A false flag becomes null, so that status is not filtered at all rather than
			// filtered to its opposite. For example, _expiringSoon true gives ExpiringSoon true
			// and DaysUntilExpiration 30. Range bounds are cut to their date part.
			var filter = new SearchExpirationRequest
			{
				ProductId = _selectedProductId,
				ProductSearchTerm = _searchTerm,
				IncludeBarcode = _includeBarcode,
				ExpirationDateFrom = _dateRange.Start?.Date,
				ExpirationDateTo = _dateRange.End?.Date,
				Expired = _expired == true ? true : null,
				ExpiringSoon = _expiringSoon == true ? true : null,
				DaysUntilExpiration = _expiringSoon == true ? 30 : null
			};
			// Passes the grid's paging and sorting state, with "ExpirationDate asc" as the default
			// ordering string.
			filter.MapState(state, "ExpirationDate asc");

			var response = await ExpirationService.SearchExpirationsAsync(filter, ct);
			// Success needs all three conditions: a non-null response, Status true, and non-null
			// Data.
			if (response is not null && response.Status && response.Data is not null)
			{
				_expirations = response.Data.Items.ToList();
				return response.ToGridData();
			}
			_expirations = [];
			// The error text uses the service error message first, then the response message, then
			// a fixed text.
			Snackbar.Add(response?.Error?.ErrorMessage ?? response?.Message ?? "Error al consultar lotes y vencimientos.", Severity.Error);
			return new GridData<ExpirationSummaryDto> { TotalItems = 0, Items = [] };
		}
		catch (Exception ex)
		{
			// Any exception shows a snackbar and returns an empty grid instead of propagating out
			// of the grid's load.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, [ex.Message]);
			return new GridData<ExpirationSummaryDto> { TotalItems = 0, Items = [] };
		}
	}

	private static Color GetDaysColor(int days)
	{
		// -1 gives Error, 0 and 30 give Warning, and 31 gives Success.
		return days < 0 ? Color.Error : days <= 30 ? Color.Warning : Color.Success;
	}

	private async Task OpenCreateDialog()
	{
		// Both keys are null here, unlike OpenEditDialog, which passes the row's product and lot.
		var parameters = new DialogParameters
		{
			["ProductId"] = null,
			["Lot"] = null
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		// The inner await shows the dialog and the outer await waits for it to close; the grid
		// reloads only when the dialog was not canceled.
		var dialog = await (await DialogService.ShowAsync<ExpirationFormDialog>("Nuevo Lote/Vencimiento", parameters, options)).Result;
		if (dialog is not null && !dialog.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenEditDialog(Guid productId, string lot)
	{
		var parameters = new DialogParameters
		{
			["ProductId"] = productId,
			["Lot"] = lot
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await (await DialogService.ShowAsync<ExpirationFormDialog>("Editar Lote/Vencimiento", parameters, options)).Result;
		if (dialog is not null && !dialog.Canceled)
		{
			await _dataGrid.ReloadServerData();
		}
	}

	private async Task OpenDeleteDialog(Guid productId, string lot)
	{
		var parameters = new DialogParameters
		{
			["ContentText"] = $"¿Está seguro de que desea eliminar el lote '{lot}' del producto ID {productId}?",
			["ButtonText"] = "Eliminar",
			["Color"] = Color.Error
		};

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.Large,
			FullWidth = true
		};

		var dialog = await (await DialogService.ShowAsync<ConfirmDialog>("Confirmar Eliminación", parameters, options)).Result;
		if (dialog is not null && !dialog.Canceled)
		{
			// Deletion runs only after confirmation, and the grid reloads only when the delete
			// succeeds.
			var response = await ExpirationService.DeleteAsync(productId, lot);
			if (response.Status)
			{
				Snackbar.Add("Lote/vencimiento eliminado correctamente", Severity.Success);
				await _dataGrid.ReloadServerData();
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "Error al eliminar lote/vencimiento", Severity.Error);
			}
		}
	}

	private async Task ExportToPdf()
	{
		if (!PermissionService.HasPermission("ERP_INV_EXPIRATION", PermissionAction.Read))
		{
			Snackbar.Add("No tiene permisos para exportar lotes y vencimientos.", Severity.Error);
			return;
		}

		// Exporting is refused when the current page is empty, even if the filter could match rows
		// on other pages.
		if (!_expirations.Any())
		{
			Snackbar.Add(Err.Ui.NothingToExport, Severity.Warning, "lotes");
			return;
		}

		try
		{
			Snackbar.Add(Err.Ui.GeneratingPdf, Severity.Info);

			// Consultar todos los registros filtrados actuales
			var filter = new SearchExpirationRequest
			{
				ProductId = _selectedProductId,
				ProductSearchTerm = _searchTerm,
				IncludeBarcode = _includeBarcode,
				ExpirationDateFrom = _dateRange.Start?.Date,
				ExpirationDateTo = _dateRange.End?.Date,
				Expired = _expired == true ? true : null,
				ExpiringSoon = _expiringSoon == true ? true : null,
				DaysUntilExpiration = _expiringSoon == true ? 30 : null
			};
			// Requests the first 5000 rows and always sorts by expiration date, whatever sort the
			// grid is currently using.
			filter.PageIndex = 0;
			filter.PageSize = 5000;
			filter.OrderBy = "ExpirationDate asc";

			var searchResponse = await ExpirationService.SearchExpirationsAsync(filter);
			// If the search fails or returns no items, only the cached current page is exported.
			var items = searchResponse?.Status == true && searchResponse.Data?.Items?.Count > 0
				? searchResponse.Data.Items
				: _expirations;

			var headers = new List<string> { "Producto", "Lote", "Fecha Vencimiento", "Cantidad", "Días Restantes", "Estado" };
			var rows = items.Select(e =>
			{
				var row = new List<string>();
				// The product code is appended only when it is positive, e.g. "Name (Cód: 12)".
				row.Add(e.ProductCode > 0 ? $"{e.ProductName ?? string.Empty} (Cód: {e.ProductCode})" : e.ProductName ?? string.Empty);
				row.Add(e.Lot ?? string.Empty);
				row.Add(e.ExpirationDate.ToString("dd/MM/yyyy"));
				row.Add(Syrilix.ERP.Models.Shared.UnitHelper.FormatQuantity(e.Quantity));
				row.Add(e.DaysUntilExpiration.ToString());
				// Expired takes precedence over expiring-soon, and a row with neither flag is
				// shown as current.
				row.Add(e.IsExpired ? "Vencido" : (e.IsExpiringSoon ? "Por Vencer" : "Vigente"));
				return row;
			}).ToList();

			var pdfBytes = await ReportService.GenerateGenericListPdfAsync(
				"product-expirations",
				"LISTADO DE LOTES Y VENCIMIENTOS",
				"Listado_Lotes_Vencimientos",
				headers,
				rows
			);

			if (pdfBytes != null && pdfBytes.Length > 0)
			{
				// The file name is stamped with local time down to the second.
				var fileName = $"Listado_Lotes_Vencimientos_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";
				// Hands the bytes to the JavaScript function fileDownload.downloadFile, which must
				// be loaded on the page.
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

	private async Task OnDateRangeChangedAsync()
	{
		// The null check guards against a date-range change that fires before the grid is
		// attached.
		if (_dataGrid is not null)
		{
			await _dataGrid.ReloadServerData();
		}
	}
}
