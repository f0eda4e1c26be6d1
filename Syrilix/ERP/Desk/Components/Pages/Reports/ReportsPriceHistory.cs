/*
 * Renders the price-history report page at /reports/price-history, with the whole page placed
 * inside a PermissionGuard for SYS_REPORT. A server-paged MudTable pulls each page through
 * ServerReloadAsync. That method builds a request from the date range, the product, category and
 * mark filters, the selected company and the local UTC offset, then copies the response's summary
 * figures into fields that feed the KPI cards. Filter changes, the header's refresh action and
 * company-context change events all go through ReloadTableAsync, which closes any open product
 * curve and asks the table to refetch. Clicking a row loads that product's history into a line
 * chart and a list in a side panel. PDF and Excel exports reuse the same request builder and hand
 * the returned bytes to a JavaScript download function.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.Shared.Models;
using Syrilix.ERP.Models.Analytics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using System;
using Syrilix.Shared.Utils.Extensions;
using SortDirection = MudBlazor.SortDirection;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Desk.Components.Shared.Reports;
using Syrilix.ERP.Models.Report;
using Syrilix.Shared.Messages;
using Syrilix.Authorization.Core;

namespace Syrilix.ERP.Desk.Components.Pages.Reports
{
	[Route("/reports/price-history")]
	public class ReportsPriceHistory : ComponentBase, IDisposable
	{
		/// <summary>
		/// Added as a value-less attribute to every plain HTML element this component builds,
		/// including inside the static row and entry builders, so style rules keyed on that
		/// attribute match this markup.
		/// </summary>
		private const string CssScope = "b-bjc4szivsb";

		/// <summary>
		/// SVG path markup passed as the Icon parameter of the header's MudIcon; CloseIcon below is
		/// used the same way for the history panel's close button.
		/// </summary>
		private const string HeaderIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 3c-4.97 0-9 4.03-9 9H1l3.89 3.89.07.14L9 12H6c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.93 0-3.68-.79-4.94-2.06l-1.42 1.42C8.27 19.99 10.51 21 13 21c4.97 0 9-4.03 9-9s-4.03-9-9-9zm-1 5v5l4.28 2.54.72-1.21-3.5-2.08V8H12z\"/>";
		private const string CloseIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

		/// <summary>
		/// Set by dependency injection before OnInitializedAsync runs; the null! initializers only
		/// satisfy nullable analysis.
		/// </summary>
		[Inject] private IReportService ReportService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;
		[Inject] private IJSRuntime JS { get; set; } = null!;
		[Inject] private Authorization.Contracts.IPermissionService PermissionService { get; set; } = null!;
		[Inject] private Desk.Services.CompanyContextState CompanyContextState { get; set; } = null!;

		/// <summary>
		/// Whole minutes between this process's local zone and UTC at the current instant, so a
		/// daylight-saving shift is picked up on each read; for example, a zone at UTC-3 yields
		/// -180. The cast drops any fractional minutes.
		/// </summary>
		private static int CurrentTimezoneOffsetMinutes
			=> (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;

		/// <summary>
		/// Resolves the LastMonth preset against the current local time; the exact start and end
		/// come from DateRangePresetHelper. The field initializer below calls it once per component
		/// instance.
		/// </summary>
		private static DateRange BuildDefaultDateRange()
		{
			(DateTime Start, DateTime End) = DateRangePresetHelper.Resolve(DateRangePreset.LastMonth, DateTime.Now);
			return new DateRange(Start, End);
		}

		private DateRange _dateRange = BuildDefaultDateRange();
		/// <summary>
		/// Filled by the reference capture in BuildTable, so it stays null until the table's first
		/// render; ReloadTableAsync checks for that.
		/// </summary>
		private MudTable<GetPriceHistoryReportResponse.PriceHistoryReportItem> _table = null!;
		/// <summary>
		/// Shared by the table fetch and the row-history load. It drives the table's Loading
		/// parameter and the header's IsLoading parameter.
		/// </summary>
		private bool _isLoading;
		private bool _isGeneratingPdf;
		private bool _isGeneratingExcel;

		/// <summary>
		/// A null id means no filter on that dimension. BuildBaseRequest copies all three ids into
		/// every request.
		/// </summary>
		private Guid? _selectedProductId;
		private Guid? _selectedCategoryId;
		private Guid? _selectedMarkId;

		/// <summary>
		/// Summary figures from the last page response. ResetKpis zeroes them when the response is
		/// null or the fetch throws. _totalCount also serves as the pager total, and a value of 0
		/// disables the export buttons.
		/// </summary>
		private int _totalCount;
		private int _increasesCount;
		private int _decreasesCount;
		private decimal _averageIncreasePercent;
		private decimal _netAverageVariationPercent;
		private decimal _maxIncreasePercent;
		private string _maxIncreaseProduct = string.Empty;
		/// <summary>
		/// The KPI strip reads only this list, so UpdateKpiItems must run after any of the figures
		/// above change.
		/// </summary>
		private IReadOnlyList<ReportKpiCardItem> _kpiItems = [];

		// History curve state
		private List<GetPriceHistoryReportResponse.PriceHistoryReportItem> _selectedProductHistory = [];
		/// <summary>
		/// A non-empty _selectedProductHistory is what shows the side panel and narrows the table;
		/// _selectedProductName is the product label shown in the panel.
		/// </summary>
		private string _selectedProductName = string.Empty;
		/// <summary>
		/// Read once at initialization. It only controls whether the PDF and Excel buttons are
		/// shown; the export methods do not check it.
		/// </summary>
		private bool _canExport;

		// Chart data
		private List<ChartSeries<double>> _chartSeries = [];
		/// <summary>
		/// One label per point in the chart series' Data array, in the same order.
		/// </summary>
		private string[] _xAxisLabels = [];

		/// <summary>
		/// Subscribes to company changes before the permission load is awaited. It then builds
		/// zero-valued cards so the KPI strip has content before the table's first fetch fills the
		/// figures.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			CompanyContextState.OnChange += OnCompanyChanged;
			await PermissionService.LoadPermissionsAsync();
			_canExport = PermissionService.CanExport("SYS_REPORT");
			UpdateKpiItems();
		}

		private void OnCompanyChanged()
		{
			// InvokeAsync runs the reload on the component's dispatcher. The returned task is
			// discarded, so the event handler returns at once and errors from the reload are not
			// observed here.
			_ = InvokeAsync(ReloadTableAsync);
		}

		private async Task ReloadTableAsync()
		{
			// Emptying the history hides the side panel. The chart arrays are left as they are,
			// but they are not rendered while the history is empty.
			_selectedProductHistory.Clear();
			_selectedProductName = string.Empty;
			if (_table is not null)
			{
				// Makes the table call ServerReloadAsync again with its current page and sort
				// state.
				await _table.ReloadServerData();
			}
		}

		/// <summary>
		/// MudTable calls this whenever it needs rows: on first render, on paging or sorting, and
		/// after ReloadServerData. The cancellation token lets the table abandon a fetch that a
		/// newer one has replaced.
		/// </summary>
		private async Task<TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem>> ServerReloadAsync(TableState state, System.Threading.CancellationToken ct)
		{
			_isLoading = true;
			try
			{
				// Maps the clicked column's sort label and direction to "<label> desc" or "<label>
				// asc". For example, Fecha sorted descending gives "UpdateDt desc". An empty label
				// or a direction of None yields null, which leaves ordering to the service.
				var orderBy = state.SortLabel is { Length: > 0 }
					? state.SortDirection == SortDirection.Descending
						? $"{state.SortLabel} desc"
						: state.SortDirection == SortDirection.Ascending
							? $"{state.SortLabel} asc"
							: null
					: null;

				var request = BuildBaseRequest(false);
				request.PageIndex = state.Page;
				// Falls back to 25 rows if the table reports a page size of zero or less.
				request.PageSize = state.PageSize > 0 ? state.PageSize : 25;
				request.OrderBy = orderBy;

				var response = await ReportService.GetPriceHistoryReportAsync(request, ct);
				if (response is not null)
				{
					// Uses TotalCount when it is positive and TotalChanges otherwise. For example,
					// TotalCount 0 with TotalChanges 40 gives 40 for both the pager and the first
					// KPI card.
					_totalCount = response.TotalCount > 0 ? response.TotalCount : response.TotalChanges;
					_increasesCount = response.IncreasesCount;
					_decreasesCount = response.DecreasesCount;
					_averageIncreasePercent = response.AverageIncreasePercent;
					_netAverageVariationPercent = response.NetAverageVariationPercent;
					_maxIncreasePercent = response.MaxIncreasePercent;
					_maxIncreaseProduct = response.MaxIncreaseProduct;
					UpdateKpiItems();
					return new TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem>
					{
						Items = response.Items,
						TotalItems = _totalCount
					};
				}

				// A null response is shown as an empty table, and the figures are zeroed.
				ResetKpis();
				return new TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem> { Items = [], TotalItems = 0 };
			}
			catch (OperationCanceledException)
			{
				// A cancelled fetch returns an empty page without a toast and leaves the KPI
				// figures unchanged.
				return new TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem> { Items = [], TotalItems = 0 };
			}
			catch (Exception ex)
			{
				// Any other failure shows an error toast, zeroes the figures and returns an empty
				// page.
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar el historial de precios", ex.Message);
				ResetKpis();
				return new TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem> { Items = [], TotalItems = 0 };
			}
			finally
			{
				// Runs on every path. InvokeAsync schedules a render so the header buttons and the
				// KPI strip pick up the new flag and figures.
				_isLoading = false;
				await InvokeAsync(StateHasChanged);
			}
		}

		/// <summary>
		/// Holds the filter fields shared by the paged fetch (exportAll false) and the exports
		/// (true); paging and ordering are left for the caller to set. A null Start or End stays
		/// null through the ?. calls, so the request then carries no bound on that side.
		/// </summary>
		private GetPriceHistoryReportRequest BuildBaseRequest(bool exportAll)
		{
			return new GetPriceHistoryReportRequest
			{
				StartDate = _dateRange.Start?.ToLocalUtcStart(),
				EndDate = _dateRange.End?.ToLocalUtcEndInclusive(),
				CategoryId = _selectedCategoryId,
				MarkId = _selectedMarkId,
				ProductId = _selectedProductId,
				CompanyId = CompanyContextState.SelectedCompanyId,
				TimezoneOffsetMinutes = CurrentTimezoneOffsetMinutes,
				ExportAll = exportAll
			};
		}

		/// <summary>
		/// Zeroes every summary figure and rebuilds the cards so they show zeros instead of stale
		/// values.
		/// </summary>
		private void ResetKpis()
		{
			_totalCount = 0;
			_increasesCount = 0;
			_decreasesCount = 0;
			_averageIncreasePercent = 0m;
			_netAverageVariationPercent = 0m;
			_maxIncreasePercent = 0m;
			_maxIncreaseProduct = string.Empty;
			UpdateKpiItems();
		}

		/// <summary>
		/// Builds the four cards from the current fields, with figures formatted in the current
		/// culture.
		/// </summary>
		private void UpdateKpiItems()
		{
			_kpiItems =
			[
				new ReportKpiCardItem
				{
					Label = "Total Cambios",
					Value = _totalCount.ToString("N0"),
					Subtitle = "Actualizaciones registradas",
					Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4V1L8 5l4 4V6c3.31 0 6 2.69 6 6 0 1.01-.25 1.97-.7 2.8l1.46 1.46C19.54 15.03 20 13.57 20 12c0-4.42-3.58-8-8-8zm0 14c-3.31 0-6-2.69-6-6 0-1.01.25-1.97.7-2.8L5.24 7.74C4.46 8.97 4 10.43 4 12c0 4.42 3.58 8 8 8v3l4-4-4-4v3z\"/>",
					Tone = EnterpriseKpiTone.Primary
				},
				new ReportKpiCardItem
				{
					Label = "Alzas vs Bajas",
					Value = $"{_increasesCount:N0} / {_decreasesCount:N0}",
					Subtitle = "Subas frente a bajas",
					Icon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 17.01V10h-2v7.01h-3L15 21l4-3.99h-3zM9 3L5 6.99h3V14h2V6.99h3L9 3z\"/>",
					Tone = EnterpriseKpiTone.Primary
				},
				new ReportKpiCardItem
				{
					Label = "Variación Neta",
					Value = $"{(_netAverageVariationPercent > 0m ? "+" : "")}{_netAverageVariationPercent:N2}%",
					Subtitle = $"Prom. alzas: +{_averageIncreasePercent:N2}%",
					Icon = _netAverageVariationPercent >= 0m
						? "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 6l2.29 2.29-4.88 4.88-4-4L2 16.59 3.41 18l6-6 4 4 6.3-6.29L22 12V6z\"/>"
						: "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 18l2.29-2.29-4.88-4.88-4 4L2 7.41 3.41 6l6 6 4-4 6.3 6.29L22 12v6z\"/>",
					Tone = _netAverageVariationPercent > 0m
						? EnterpriseKpiTone.Success
						: EnterpriseKpiTone.Danger
				},
				new ReportKpiCardItem
				{
					Label = "Mayor Incremento",
					Value = $"+{_maxIncreasePercent:N2}%",
					Subtitle = string.IsNullOrWhiteSpace(_maxIncreaseProduct) ? "Sin incrementos" : _maxIncreaseProduct,
					Icon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z\"/>",
					Tone = EnterpriseKpiTone.Warning
				}
			];
		}

		/// <summary>
		/// Each filter handler stores the new id and reloads from the table's current page state.
		/// Passing null clears that filter.
		/// </summary>
		private async Task OnProductChangedAsync(Guid? productId)
		{
			_selectedProductId = productId;
			await ReloadTableAsync();
		}

		private async Task OnCategoryChangedAsync(Guid? categoryId)
		{
			_selectedCategoryId = categoryId;
			await ReloadTableAsync();
		}

		private async Task OnMarkChangedAsync(Guid? markId)
		{
			_selectedMarkId = markId;
			await ReloadTableAsync();
		}

		/// <summary>
		/// Uses the product id from the clicked row to load that product's history. The load takes
		/// the id only, so the page's date, category and mark filters are not applied to the curve.
		/// The name is set and a render is forced before the await, so the panel title and loading
		/// state update first.
		/// </summary>
		private async Task OnRowSelectedAsync(GetPriceHistoryReportResponse.PriceHistoryReportItem item)
		{
			_selectedProductName = item.ProductName;
			_isLoading = true;
			StateHasChanged();

			try
			{
				var history = await ReportService.GetProductPriceHistoryAsync(item.ProductId);
				if (history is not null && history.Any())
				{
					// Sorted oldest first so the chart reads left to right in time.
					_selectedProductHistory = history.OrderBy(x => x.UpdateDt).ToList();

					// Construir datos del grafico
					var dataValues = new List<double>();
					var labels = new List<string>();

					// Adds a starting point equal to the first change's old price when that price
					// is above zero or when there is only one change, so even a single change
					// gives a two-point line. For example, changes 100→110 and then 110→120 give
					// data [100, 110, 120] with labels ["Precio Ant.", date1, date2]. If the first
					// old price is 0 and there are several changes, the zero point is skipped and
					// the line starts at the first new price.
					if (_selectedProductHistory[0].OldPrice > 0 || _selectedProductHistory.Count == 1)
					{
						dataValues.Add((double)_selectedProductHistory[0].OldPrice);
						labels.Add("Precio Ant.");
					}

					foreach (var entry in _selectedProductHistory)
					{
						dataValues.Add((double)entry.NewPrice);
						labels.Add(entry.UpdateDt.ToString("dd/MM/yyyy"));
					}

					// Replaces the whole series list with one series, so no points from a
					// previously selected product remain.
					_chartSeries = new List<ChartSeries<double>>
					{
						new ChartSeries<double> { Name = "Precio de Lista", Data = dataValues.ToArray() }
					};
					_xAxisLabels = labels.ToArray();
				}
				else
				{
					// A null or empty result clears the history, which hides the panel.
					_selectedProductHistory.Clear();
					_chartSeries.Clear();
					_xAxisLabels = [];
				}
			}
			catch (Exception ex)
			{
				// On failure only a toast is shown; the history and chart fields are not changed
				// in this branch.
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar evolución de precios", ex.Message);
			}
			finally
			{
				_isLoading = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Emptying the history hides the panel and lets the table take the full width again. The
		/// chart arrays stay in place until the next row selection rebuilds them.
		/// </summary>
		private void CloseChart()
		{
			_selectedProductHistory.Clear();
			_selectedProductName = string.Empty;
			StateHasChanged();
		}

		/// <summary>
		/// Returns silently unless both ends of the date range are set. The export uses the current
		/// filters with ExportAll true and sets no page or order. The bytes go to the browser
		/// through a DotNetStreamReference passed to the JavaScript function
		/// downloadFileFromStream. The using declaration disposes the reference once that call
		/// completes.
		/// </summary>
		private async Task GenerateReportPdfAsync()
		{
			if (!_dateRange.Start.HasValue || !_dateRange.End.HasValue) return;

			_isGeneratingPdf = true;
			try
			{
				var request = BuildBaseRequest(exportAll: true);
				var bytes = await ReportService.GeneratePriceHistoryReportPdfAsync(request);
				if (bytes is not null)
				{
					// The file name carries the local time in yyyyMMdd_HHmm form, so two exports
					// in the same minute get the same name.
					var fileName = $"Historial_Precios_{DateTime.Now:yyyyMMdd_HHmm}.pdf";
					using var streamRef = new DotNetStreamReference(new MemoryStream(bytes));
					await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.PdfGenerated, Severity.Success);
				}
				else
				{
					// A null byte array is reported as a failure; an exception goes to the catch
					// block below instead.
					Snackbar.Add("Error al generar el reporte en PDF", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				_isGeneratingPdf = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Follows the same steps as the PDF export, with the Excel service call, an .xlsx name and
		/// its own busy flag.
		/// </summary>
		private async Task GenerateReportExcelAsync()
		{
			if (!_dateRange.Start.HasValue || !_dateRange.End.HasValue) return;

			_isGeneratingExcel = true;
			try
			{
				var request = BuildBaseRequest(exportAll: true);
				var bytes = await ReportService.GeneratePriceHistoryReportExcelAsync(request);
				if (bytes is not null)
				{
					var fileName = $"Historial_Precios_{DateTime.Now:yyyyMMdd_HHmm}.xlsx";
					using var streamRef = new DotNetStreamReference(new MemoryStream(bytes));
					await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.ExcelGenerated, Severity.Success);
				}
				else
				{
					Snackbar.Add("Error al generar el reporte en Excel", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			}
			finally
			{
				_isGeneratingExcel = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Removes the handler added in OnInitializedAsync, so company changes no longer trigger
		/// reloads on this instance after it is disposed.
		/// </summary>
		public void Dispose()
		{
			CompanyContextState.OnChange -= OnCompanyChanged;
		}

		/// <summary>
		/// Places the entire page inside PermissionGuard as its ChildContent, with SYS_REPORT as
		/// the required permission. Sequence numbers are fixed per builder so the render diff can
		/// match frames between renders.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PermissionGuard>(0);
			builder.AddComponentParameter(1, "Permission", "SYS_REPORT");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildPageContent);
			builder.CloseComponent();
		}

		/// <summary>
		/// Lays out the header, filters, KPI strip and a grid row. The table item spans 7 of 12
		/// columns at md when a product history is open and 12 otherwise, so together with the
		/// panel's 5 the row stays at 12.
		/// </summary>
		private void BuildPageContent(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "inventory-container");
			builder.AddAttribute(2, CssScope);
			builder.AddContent(3, (RenderFragment)BuildHeader);
			builder.AddContent(4, (RenderFragment)BuildFilters);

			builder.OpenComponent<ReportKpiStrip>(5);
			builder.AddComponentParameter(6, "Items", _kpiItems);
			builder.CloseComponent();

			builder.OpenComponent<MudGrid>(7);
			builder.AddAttribute(8, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<MudItem>(0);
				grid.AddComponentParameter(1, "xs", 12);
				grid.AddComponentParameter(2, "md", _selectedProductHistory.Any() ? 7 : 12);
				grid.AddAttribute(3, "ChildContent", (RenderFragment)BuildTable);
				grid.CloseComponent();

				// The history panel is added only while there are history entries to show.
				if (_selectedProductHistory.Any())
				{
					grid.OpenComponent<MudItem>(4);
					grid.AddComponentParameter(5, "xs", 12);
					grid.AddComponentParameter(6, "md", 5);
					grid.AddAttribute(7, "ChildContent", (RenderFragment)BuildHistoryPanel);
					grid.CloseComponent();
				}
			}));
			builder.CloseComponent();

			builder.CloseElement();
		}

		/// <summary>
		/// Builds the title block and the action bar. Actualizar calls ReloadTableAsync. The export
		/// buttons appear only with export permission and are disabled while _totalCount is 0,
		/// which is the case after an empty or failed fetch.
		/// </summary>
		private void BuildHeader(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "inventory-header");
			builder.AddAttribute(2, CssScope);

			builder.OpenElement(3, "div");
			builder.AddAttribute(4, "class", "header-info");
			builder.AddAttribute(5, CssScope);

			builder.OpenElement(6, "h1");
			builder.AddAttribute(7, "class", "header-title d-flex align-center gap-2");
			builder.AddAttribute(8, CssScope);
			builder.OpenComponent<MudIcon>(9);
			builder.AddComponentParameter(10, "Icon", HeaderIcon);
			builder.AddComponentParameter(11, "Size", Size.Large);
			builder.CloseComponent();
			builder.AddContent(12, "Historial de Precios");
			builder.CloseElement();

			builder.OpenElement(13, "p");
			builder.AddAttribute(14, "class", "header-subtitle");
			builder.AddAttribute(15, CssScope);
			builder.AddContent(16, "Auditoría y evolución cronológica de los precios de lista de los artículos.");
			builder.CloseElement();

			builder.CloseElement();

			builder.OpenElement(17, "div");
			builder.AddAttribute(18, "class", "header-actions");
			builder.AddAttribute(19, CssScope);
			builder.OpenComponent<ReportHeaderActions>(20);
			builder.AddComponentParameter(21, "GenerateText", "Actualizar");
			builder.AddComponentParameter(22, "ShowGenerate", true);
			builder.AddComponentParameter(23, "ShowPdf", _canExport);
			builder.AddComponentParameter(24, "ShowExcel", _canExport);
			builder.AddComponentParameter(25, "IsLoading", _isLoading);
			builder.AddComponentParameter(26, "IsExportingPdf", _isGeneratingPdf);
			builder.AddComponentParameter(27, "IsExportingExcel", _isGeneratingExcel);
			builder.AddComponentParameter(28, "ExportDisabled", _totalCount == 0);
			builder.AddComponentParameter(29, "OnGenerate", EventCallback.Factory.Create(this, ReloadTableAsync));
			builder.AddComponentParameter(30, "OnExportPdf", EventCallback.Factory.Create(this, GenerateReportPdfAsync));
			builder.AddComponentParameter(31, "OnExportExcel", EventCallback.Factory.Create(this, GenerateReportExcelAsync));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		/// <summary>
		/// Builds the filter row. Each picker writes its own field and then reloads the table, so
		/// every filter change fetches again.
		/// </summary>
		private void BuildFilters(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(0);
			builder.AddComponentParameter(1, "Class", "report-filter-card");
			builder.AddComponentParameter(2, "Elevation", 0);
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(paper =>
			{
				paper.OpenComponent<MudGrid>(0);
				paper.AddComponentParameter(1, "Spacing", 2);
				paper.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
				{
					grid.OpenComponent<MudItem>(0);
					grid.AddComponentParameter(1, "xs", 12);
					grid.AddComponentParameter(2, "md", 5);
					grid.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<SyrilixDateRangePicker>(0);
						item.AddComponentParameter(1, "Label", "Fechas");
						item.AddComponentParameter(2, "ShowPresets", true);
						item.AddComponentParameter(3, "DateRange", _dateRange);
						item.AddComponentParameter(4, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, async value =>
						{
							// The picker's new range replaces the field before the reload, so
							// BuildBaseRequest reads the new dates.
							_dateRange = value;
							await ReloadTableAsync();
						}));
						item.CloseComponent();
					}));
					grid.CloseComponent();

					grid.OpenComponent<MudItem>(4);
					grid.AddComponentParameter(5, "xs", 12);
					grid.AddComponentParameter(6, "sm", 6);
					grid.AddComponentParameter(7, "md", 3);
					grid.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<ProductAutocomplete>(0);
						item.AddComponentParameter(1, "SelectedProductId", _selectedProductId);
						item.AddComponentParameter(2, "SelectedProductIdChanged", EventCallback.Factory.Create<Guid?>(this, OnProductChangedAsync));
						item.AddComponentParameter(3, "Label", "Producto (Nombre / SKU / Barra)");
						item.AddComponentParameter(4, "Clearable", true);
						item.AddComponentParameter(5, "Dense", true);
						item.AddComponentParameter(6, "Margin", Margin.Dense);
						item.AddComponentParameter(7, "ShowBarcodeToggle", true);
						item.CloseComponent();
					}));
					grid.CloseComponent();

					grid.OpenComponent<MudItem>(9);
					grid.AddComponentParameter(10, "xs", 12);
					grid.AddComponentParameter(11, "sm", 6);
					grid.AddComponentParameter(12, "md", 2);
					grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<CategoryAutocomplete>(0);
						item.AddComponentParameter(1, "SelectedCategoryId", _selectedCategoryId);
						item.AddComponentParameter(2, "SelectedCategoryIdChanged", EventCallback.Factory.Create<Guid?>(this, OnCategoryChangedAsync));
						item.AddComponentParameter(3, "Label", "Categoría");
						item.AddComponentParameter(4, "Variant", Variant.Outlined);
						item.AddComponentParameter(5, "Clearable", true);
						item.AddComponentParameter(6, "Dense", true);
						item.AddComponentParameter(7, "Margin", (Margin?)Margin.Dense);
						item.CloseComponent();
					}));
					grid.CloseComponent();

					grid.OpenComponent<MudItem>(14);
					grid.AddComponentParameter(15, "xs", 12);
					grid.AddComponentParameter(16, "sm", 6);
					grid.AddComponentParameter(17, "md", 2);
					grid.AddAttribute(18, "ChildContent", (RenderFragment)(item =>
					{
						item.OpenComponent<MarkAutocomplete>(0);
						item.AddComponentParameter(1, "SelectedMarkId", _selectedMarkId);
						item.AddComponentParameter(2, "SelectedMarkIdChanged", EventCallback.Factory.Create<Guid?>(this, OnMarkChangedAsync));
						item.AddComponentParameter(3, "Label", "Marca");
						item.AddComponentParameter(4, "Variant", Variant.Outlined);
						item.AddComponentParameter(5, "Clearable", true);
						item.AddComponentParameter(6, "Dense", true);
						item.AddComponentParameter(7, "Margin", (Margin?)Margin.Dense);
						item.CloseComponent();
					}));
					grid.CloseComponent();
				}));
				paper.CloseComponent();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Binds the table's ServerData to ServerReloadAsync and handles row clicks, ignoring
		/// clicks that carry no item.
		/// </summary>
		private void BuildTable(RenderTreeBuilder builder)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "app-grid-wrapper shadow-lg");
			builder.AddAttribute(2, CssScope);

			builder.OpenComponent<MudTable<GetPriceHistoryReportResponse.PriceHistoryReportItem>>(3);
			builder.AddComponentParameter(4, "ServerData", new Func<TableState, CancellationToken, Task<TableData<GetPriceHistoryReportResponse.PriceHistoryReportItem>>>(ServerReloadAsync));
			builder.AddComponentParameter(5, "Loading", _isLoading);
			builder.AddComponentParameter(6, "Hover", true);
			builder.AddComponentParameter(7, "Striped", true);
			builder.AddComponentParameter(8, "Dense", true);
			builder.AddComponentParameter(9, "FixedHeader", true);
			builder.AddComponentParameter(10, "Height", "550px");
			builder.AddComponentParameter(11, "Class", "app-premium-grid");
			builder.AddComponentParameter(12, "RowClass", "cursor-pointer");
			builder.AddComponentParameter(13, "OnRowClick", EventCallback.Factory.Create<TableRowClickEventArgs<GetPriceHistoryReportResponse.PriceHistoryReportItem>>(this,
				args => args.Item is not null ? OnRowSelectedAsync(args.Item) : Task.CompletedTask));
			builder.AddAttribute(14, "HeaderContent", (RenderFragment)(header =>
			{
				// Fecha is the only column given an initial direction (descending). Usuario below
				// has no sort label, so it cannot be sorted.
				header.AddContent(0, SortableHeader("price-th", "UpdateDt", "Fecha", SortDirection.Descending));
				header.AddContent(1, SortableHeader("price-th", "ProductName", "Producto"));
				header.AddContent(2, SortableHeader("price-th price-th-right", "OldPrice", "P. Anterior"));
				header.AddContent(3, SortableHeader("price-th price-th-right", "NewPrice", "P. Nuevo"));
				header.AddContent(4, SortableHeader("price-th price-th-center", "VariationPercent", "Variación"));

				header.OpenComponent<MudTh>(5);
				header.AddComponentParameter(6, "Class", "price-th");
				header.AddAttribute(7, "ChildContent", (RenderFragment)(th => th.AddContent(0, "Usuario")));
				header.CloseComponent();
			}));
			// Each row is built by the static BuildRow from its item alone.
			builder.AddAttribute(15, "RowTemplate", (RenderFragment<GetPriceHistoryReportResponse.PriceHistoryReportItem>)(context => row => BuildRow(row, context)));
			builder.AddAttribute(16, "NoRecordsContent", (RenderFragment)(empty =>
			{
				empty.OpenComponent<MudText>(0);
				empty.AddComponentParameter(1, "Typo", Typo.body2);
				empty.AddComponentParameter(2, "Class", "pa-4 mud-text-secondary");
				empty.AddAttribute(3, "ChildContent", (RenderFragment)(text =>
					text.AddContent(0, "No se encontraron actualizaciones de precios para los filtros seleccionados.")));
				empty.CloseComponent();
			}));
			builder.AddAttribute(17, "PagerContent", (RenderFragment)(pager =>
			{
				pager.OpenComponent<MudTablePager>(0);
				pager.AddComponentParameter(1, "RowsPerPageString", "Filas por pág:");
				pager.AddComponentParameter(2, "InfoFormat", "{first_item}-{last_item} de {all_items}");
				pager.CloseComponent();
			}));
			// Stores the table instance so ReloadTableAsync can call ReloadServerData on it.
			builder.AddComponentReferenceCapture(18, reference => _table = (MudTable<GetPriceHistoryReportResponse.PriceHistoryReportItem>)reference);
			builder.CloseComponent();

			builder.CloseElement();
		}

		/// <summary>
		/// Returns a header cell with a sort label whose value becomes the first part of the
		/// OrderBy string in ServerReloadAsync. InitialDirection is passed only when it is not
		/// None, so other columns keep the component's default.
		/// </summary>
		private static RenderFragment SortableHeader(string cssClass, string sortLabel, string title, SortDirection initialDirection = SortDirection.None) => builder =>
		{
			builder.OpenComponent<MudTh>(0);
			builder.AddComponentParameter(1, "Class", cssClass);
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(th =>
			{
				th.OpenComponent<MudTableSortLabel<GetPriceHistoryReportResponse.PriceHistoryReportItem>>(0);
				th.AddComponentParameter(1, "SortLabel", sortLabel);
				if (initialDirection != SortDirection.None)
				{
					th.AddComponentParameter(2, "InitialDirection", initialDirection);
				}
				th.AddAttribute(3, "ChildContent", (RenderFragment)(label => label.AddContent(0, title)));
				th.CloseComponent();
			}));
			builder.CloseComponent();
		};

		/// <summary>
		/// Builds the six cells of one row. Prices are shown with a "$" prefix and two decimals in
		/// the current culture.
		/// </summary>
		private static void BuildRow(RenderTreeBuilder builder, GetPriceHistoryReportResponse.PriceHistoryReportItem context)
		{
			builder.OpenComponent<MudTd>(0);
			builder.AddComponentParameter(1, "DataLabel", "Fecha");
			builder.AddComponentParameter(2, "Class", "price-td");
			builder.AddAttribute(3, "ChildContent", (RenderFragment)(td => td.AddContent(0, context.UpdateDt.ToString("dd/MM/yyyy HH:mm"))));
			builder.CloseComponent();

			builder.OpenComponent<MudTd>(4);
			builder.AddComponentParameter(5, "DataLabel", "Producto");
			builder.AddComponentParameter(6, "Class", "price-td");
			builder.AddAttribute(7, "ChildContent", (RenderFragment)(td =>
			{
				td.OpenElement(0, "div");
				td.AddAttribute(1, CssScope);
				td.OpenComponent<MudText>(2);
				td.AddComponentParameter(3, "Typo", Typo.body2);
				td.AddComponentParameter(4, "Class", "fw-bold");
				td.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, context.ProductName)));
				td.CloseComponent();
				td.OpenComponent<MudText>(6);
				td.AddComponentParameter(7, "Typo", Typo.caption);
				td.AddComponentParameter(8, "Class", "mud-text-secondary");
				td.AddAttribute(9, "ChildContent", (RenderFragment)(text =>
				{
					text.AddContent(0, "Cód: ");
					text.AddContent(1, context.ProductCode);
					text.AddContent(2, " · ");
					text.AddContent(3, context.CategoryName);
				}));
				td.CloseComponent();
				td.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudTd>(8);
			builder.AddComponentParameter(9, "DataLabel", "P. Anterior");
			builder.AddComponentParameter(10, "Class", "price-td price-td-right");
			builder.AddAttribute(11, "ChildContent", (RenderFragment)(td =>
			{
				td.AddContent(0, "$");
				td.AddContent(1, context.OldPrice.ToString("N2"));
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudTd>(12);
			builder.AddComponentParameter(13, "DataLabel", "P. Nuevo");
			builder.AddComponentParameter(14, "Class", "price-td price-td-right price-td-highlight");
			builder.AddAttribute(15, "ChildContent", (RenderFragment)(td =>
			{
				td.AddContent(0, "$");
				td.AddContent(1, context.NewPrice.ToString("N2"));
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudTd>(16);
			builder.AddComponentParameter(17, "DataLabel", "Variación");
			builder.AddComponentParameter(18, "Class", "price-td price-td-center");
			builder.AddAttribute(19, "ChildContent", (RenderFragment)(td =>
			{
				// Chooses one of three badges. For example, 12.5 gives "+12.50%" as an up badge,
				// -4 gives "-4.00%" as a down badge, and exactly 0 gives "Sin cambios". Each
				// branch uses its own sequence numbers so the diff can tell the branches apart.
				if (context.VariationPercent > 0m)
				{
					td.OpenElement(0, "span");
					td.AddAttribute(1, "class", "variation-badge variation-up");
					td.AddAttribute(2, CssScope);
					td.AddContent(3, "+");
					td.AddContent(4, context.VariationPercent.ToString("N2"));
					td.AddContent(5, "%");
					td.CloseElement();
				}
				else if (context.VariationPercent < 0m)
				{
					td.OpenElement(6, "span");
					td.AddAttribute(7, "class", "variation-badge variation-down");
					td.AddAttribute(8, CssScope);
					td.AddContent(9, context.VariationPercent.ToString("N2"));
					td.AddContent(10, "%");
					td.CloseElement();
				}
				else
				{
					td.OpenElement(11, "span");
					td.AddAttribute(12, "class", "variation-badge variation-neutral");
					td.AddAttribute(13, CssScope);
					td.AddContent(14, "Sin cambios");
					td.CloseElement();
				}
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudTd>(20);
			builder.AddComponentParameter(21, "DataLabel", "Usuario");
			builder.AddComponentParameter(22, "Class", "price-td price-td-user");
			builder.AddAttribute(23, "ChildContent", (RenderFragment)(td => td.AddContent(0, context.UserName)));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds the side panel: a title with the product name, a close button wired to
		/// CloseChart, the line chart from _chartSeries and _xAxisLabels, and a list of the
		/// entries.
		/// </summary>
		private void BuildHistoryPanel(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(0);
			builder.AddComponentParameter(1, "Class", "pa-4 animate-stagger-1 d-flex flex-column gap-3 history-panel");
			builder.AddAttribute(2, "ChildContent", (RenderFragment)(panel =>
			{
				panel.OpenElement(0, "div");
				panel.AddAttribute(1, "class", "d-flex justify-space-between align-center");
				panel.AddAttribute(2, CssScope);

				panel.OpenElement(3, "div");
				panel.AddAttribute(4, CssScope);
				panel.OpenComponent<MudText>(5);
				panel.AddComponentParameter(6, "Typo", Typo.h6);
				panel.AddComponentParameter(7, "Class", "font-weight-bold history-panel-title");
				panel.AddAttribute(8, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Curva de Evolución de Precio")));
				panel.CloseComponent();
				panel.OpenComponent<MudText>(9);
				panel.AddComponentParameter(10, "Typo", Typo.caption);
				panel.AddComponentParameter(11, "Color", Color.Secondary);
				panel.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
				{
					text.AddContent(0, "Art: ");
					text.OpenElement(1, "strong");
					text.AddAttribute(2, CssScope);
					text.AddContent(3, _selectedProductName);
					text.CloseElement();
				}));
				panel.CloseComponent();
				panel.CloseElement();

				panel.OpenComponent<MudIconButton>(13);
				panel.AddComponentParameter(14, "Icon", CloseIcon);
				panel.AddComponentParameter(15, "Size", Size.Small);
				panel.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseChart));
				panel.CloseComponent();

				panel.CloseElement();

				panel.OpenElement(17, "div");
				panel.AddAttribute(18, "class", "mt-4 flex-grow-1 d-flex align-center justify-center");
				panel.AddAttribute(19, CssScope);
				panel.OpenComponent<MudChart<double>>(20);
				panel.AddComponentParameter(21, "ChartType", ChartType.Line);
				panel.AddComponentParameter(22, "ChartSeries", _chartSeries);
				panel.AddComponentParameter(23, "ChartLabels", _xAxisLabels);
				panel.AddComponentParameter(24, "Width", "100%");
				panel.AddComponentParameter(25, "Height", "320px");
				panel.CloseComponent();
				panel.CloseElement();

				panel.OpenComponent<MudDivider>(26);
				panel.AddComponentParameter(27, "Class", "my-2");
				panel.CloseComponent();

				panel.OpenElement(28, "div");
				panel.AddAttribute(29, CssScope);
				panel.OpenComponent<MudText>(30);
				panel.AddComponentParameter(31, "Typo", Typo.subtitle2);
				panel.AddComponentParameter(32, "Class", "font-weight-bold mb-2");
				panel.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(0, "Historial del Producto")));
				panel.CloseComponent();

				panel.OpenElement(34, "div");
				panel.AddAttribute(35, "class", "history-scroll");
				panel.AddAttribute(36, CssScope);
				panel.OpenComponent<MudList<string>>(37);
				panel.AddComponentParameter(38, "Dense", true);
				panel.AddAttribute(39, "ChildContent", (RenderFragment)(list =>
				{
					// The list runs newest first, the reverse of the chart's oldest-first order.
					foreach (var entry in _selectedProductHistory.OrderByDescending(x => x.UpdateDt))
					{
						list.OpenComponent<MudListItem<string>>(0);
						list.AddAttribute(1, "ChildContent", (RenderFragment)(item => BuildHistoryEntry(item, entry)));
						list.CloseComponent();
					}
				}));
				panel.CloseComponent();
				panel.CloseElement();

				panel.CloseElement();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Builds one list entry: the date, old price, new price and variation.
		/// </summary>
		private static void BuildHistoryEntry(RenderTreeBuilder builder, GetPriceHistoryReportResponse.PriceHistoryReportItem entry)
		{
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "class", "d-flex justify-space-between align-center");
			builder.AddAttribute(2, CssScope);

			builder.OpenComponent<MudText>(3);
			builder.AddComponentParameter(4, "Typo", Typo.caption);
			builder.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, entry.UpdateDt.ToString("dd/MM/yyyy HH:mm"))));
			builder.CloseComponent();

			builder.OpenElement(6, "div");
			builder.AddAttribute(7, "class", "d-flex align-center gap-2");
			builder.AddAttribute(8, CssScope);

			builder.OpenComponent<MudText>(9);
			builder.AddComponentParameter(10, "Typo", Typo.caption);
			builder.AddComponentParameter(11, "Color", Color.Secondary);
			builder.AddAttribute(12, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(0, "$");
				text.AddContent(1, entry.OldPrice.ToString("N2"));
				text.AddContent(2, " ➔");
			}));
			builder.CloseComponent();

			builder.OpenComponent<MudText>(13);
			builder.AddComponentParameter(14, "Typo", Typo.body2);
			builder.AddComponentParameter(15, "Class", "font-weight-bold");
			builder.AddComponentParameter(16, "Color", Color.Primary);
			builder.AddAttribute(17, "ChildContent", (RenderFragment)(text =>
			{
				text.AddContent(0, "$");
				text.AddContent(1, entry.NewPrice.ToString("N2"));
			}));
			builder.CloseComponent();

			builder.OpenElement(18, "span");
			// Only a value above zero gets the up class and a "+" sign. Zero and negative values
			// both get the down class, so 0 shows as "0.00%" with that class.
			builder.AddAttribute(19, "class", "history-variation " + (entry.VariationPercent > 0m ? "history-variation-up" : "history-variation-down"));
			builder.AddAttribute(20, CssScope);
			builder.AddContent(21, entry.VariationPercent > 0m ? "+" : "");
			builder.AddContent(22, entry.VariationPercent.ToString("N2"));
			builder.AddContent(23, "%");
			builder.CloseElement();

			builder.CloseElement();

			builder.CloseElement();
		}
	}
}
