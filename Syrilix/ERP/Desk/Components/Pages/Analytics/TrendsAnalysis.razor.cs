/*
 * Loads a dashboard of sales and purchase trends, top sold and purchased products, client and
 * provider rankings, and three KPI cards for the selected date range, period and company.
 * LoadAsync is the single reload path. Initialization, date-range changes, period changes and
 * company-change events all run it. It calls the trends service once per section and converts the
 * results into chart series, label arrays and lists that the markup binds to. BuildKpis must run
 * after both trend responses are in, because it reads the stored sales response and the purchase
 * response passed to it.
 */
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Syrilix.ERP.Desk.Components.Shared.Reports;
using Syrilix.ERP.Models.Analytics;
using Syrilix.ERP.Models.Report;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Syrilix.Shared.Utils.Extensions;

namespace Syrilix.ERP.Desk.Components.Pages.Analytics
{
	/// <summary>
	/// Tablero de tendencias: carga ventas, compras y rankings del período y de la empresa seleccionada y los muestra en pestañas.
	/// </summary>
	public partial class TrendsAnalysis : IDisposable
	{
		/// <summary>
		/// Starts as the Last30Days preset resolved against the local clock. A null range, Start or
		/// End leaves the matching request date null.
		/// </summary>
		private DateRange _dateRange;
		private TrendPeriod _period = TrendPeriod.Daily;
		/// <summary>
		/// The local UTC offset in minutes, taken once at initialization and sent with every
		/// request. On a machine at UTC−3 it is −180.
		/// </summary>
		private int _timezoneOffsetMinutes;
		private bool _isLoading = false;

		/// <summary>
		/// Kept in a field, unlike the purchase response, because BuildKpis reads its Summary after
		/// the load finishes.
		/// </summary>
		private SalesTrendsResponse? _salesTrends;
		private List<ChartSeries<double>> _salesSeries = new();
		/// <summary>
		/// The short and full period labels line up by index with _trendSales, so three trend
		/// points give three entries in each of the three arrays.
		/// </summary>
		private string[] _salesLabels = Array.Empty<string>();
		private string[] _salesFullLabels = Array.Empty<string>();
		private double[] _trendSales = Array.Empty<double>();
		private List<ChartSeries<double>> _purchaseSeries = new();
		private string[] _purchaseLabels = Array.Empty<string>();
		private string[] _purchaseFullLabels = Array.Empty<string>();
		private double[] _trendPurchases = Array.Empty<double>();
		private List<TopProductData> _topProducts = new();
		private List<TopPurchasedProductData> _topPurchasedProducts = new();
		private List<ClientSalesData> _clients = new();
		private List<ProviderPurchasesData> _providers = new();
		private List<ReportKpiCardItem> _kpis = new();

		protected override async Task OnInitializedAsync()
		{
			_timezoneOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;

			var (start, end) = DateRangePresetHelper.Resolve(DateRangePreset.Last30Days, DateTime.Now);
			_dateRange = new DateRange(start, end);

			// The subscription lets a company switch reload the page. Dispose removes it so the
			// shared state no longer calls into a discarded component.
			CompanyContextState.OnChange += HandleCompanyChanged;

			await LoadAsync();
		}

		public void Dispose()
		{
			CompanyContextState.OnChange -= HandleCompanyChanged;
		}

		private void HandleCompanyChanged()
		{
			// The company event can be raised outside the renderer's context, so the reload is
			// marshalled through InvokeAsync. The returned task is not awaited.
			InvokeAsync(LoadAsync);
		}

		private Task OnDateRangeChangedAsync(DateRange range)
		{
			_dateRange = range;
			return LoadAsync();
		}

		private Task OnPeriodChangedAsync(TrendPeriod period)
		{
			_period = period;
			return LoadAsync();
		}

		private async Task LoadAsync()
		{
			_isLoading = true;
			// Renders the loading state before the first service call is awaited.
			StateHasChanged();

			// The range is converted once, and the same bounds are sent to all six requests.
			var startDate = _dateRange?.Start?.ToLocalUtcStart();
			var endDate = _dateRange?.End?.ToLocalUtcEndInclusive();
			var companyId = CompanyContextState.SelectedCompanyId;
			try
			{
				// The six calls run one after another. If one throws, the rest are skipped. Fields
				// that were already assigned keep their new values, and the later ones keep the
				// previous load's values.
				_salesTrends = Read(await TrendsService.AnalyzeSalesTrendsAsync(new SalesTrendsRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, Period = _period, CompanyId = companyId
				}));
				var purchaseTrends = Read(await TrendsService.AnalyzePurchaseTrendsAsync(new PurchaseTrendsRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, Period = _period, CompanyId = companyId
				}));
				// When a call fails, Read returns null, so each list falls back to empty instead
				// of showing the previous company's or range's rows.
				_topProducts = Read(await TrendsService.GetTopProductsAsync(new TopProductsRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, CompanyId = companyId
				}))?.Products ?? new();
				_clients = Read(await TrendsService.AnalyzeClientSalesAsync(new ClientSalesRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, CompanyId = companyId
				}))?.Clients ?? new();
				_topPurchasedProducts = Read(await TrendsService.GetTopPurchasedProductsAsync(new TopPurchasedProductsRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, CompanyId = companyId
				}))?.Products ?? new();
				_providers = Read(await TrendsService.AnalyzeProviderPurchasesAsync(new ProviderPurchasesRequest
				{
					StartDate = startDate, EndDate = endDate, TimezoneOffsetMinutes = _timezoneOffsetMinutes, CompanyId = companyId
				}))?.Providers ?? new();

				var sales = _salesTrends?.Trends ?? new();
				_trendSales = sales.Select(t => (double)t.TotalSales).ToArray();
				// With no trend points the series list is empty rather than holding one series
				// with no data.
				_salesSeries = _trendSales.Length == 0 ? new() : new() { new ChartSeries<double> { Name = "Ventas", Data = _trendSales } };
				_salesLabels = sales.Select(t => t.Period).ToArray();
				_salesFullLabels = sales.Select(t => t.PeriodLabel).ToArray();

				var purchases = purchaseTrends?.Trends ?? new();
				_trendPurchases = purchases.Select(t => (double)t.TotalPurchases).ToArray();
				_purchaseSeries = _trendPurchases.Length == 0 ? new() : new() { new ChartSeries<double> { Name = "Compras", Data = _trendPurchases } };
				_purchaseLabels = purchases.Select(t => t.Period).ToArray();
				_purchaseFullLabels = purchases.Select(t => t.PeriodLabel).ToArray();

				// This must come after _salesTrends is assigned, because BuildKpis reads it.
				BuildKpis(purchaseTrends);
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "consultar las tendencias", ex.Message);
			}
			finally
			{
				// Runs on success and on failure, so the loading state is always cleared and the
				// page re-rendered.
				_isLoading = false;
				StateHasChanged();
			}
		}

		/// <summary>
		/// Returns Data only when the response exists, Status is true and Data is not null.
		/// Otherwise it shows the service's error message, or a generic text, and returns null.
		/// Every failing call adds its own snackbar.
		/// </summary>
		private T? Read<T>(ServiceResponse<T> response) where T : class
		{
			if (response != null && response.Status && response.Data != null)
				return response.Data;

			Snackbar.Add(response?.Error?.ErrorMessage ?? "No se pudo cargar el análisis de tendencias.", Severity.Error);
			return null;
		}

		private void BuildKpis(PurchaseTrendsResponse? purchaseTrends)
		{
			// A missing response falls back to a fresh summary, so the cards still render.
			var sales = _salesTrends?.Summary ?? new SalesTrendsSummary();
			var purchases = purchaseTrends?.Summary ?? new PurchaseTrendsSummary();
			_kpis = new()
			{
				new ReportKpiCardItem
				{
					// "C2" formats with the current culture's currency and two decimals. The
					// growth card's tone is Success for 0 and above and Danger below, so 0.00 %
					// shows as Success and −1.50 % as Danger.
					Label = "Ventas Totales",
					Value = sales.TotalSales.ToString("C2"),
					Subtitle = $"{sales.TotalDocuments:N0} comprobantes",
					Icon = Icons.Material.Filled.PointOfSale,
					Tone = EnterpriseKpiTone.Primary
				},
				new ReportKpiCardItem
				{
					Label = "Compras Totales",
					Value = purchases.TotalPurchases.ToString("C2"),
					Subtitle = $"{purchases.TotalDocuments:N0} facturas de compra",
					Icon = Icons.Material.Filled.ShoppingCart,
					Tone = EnterpriseKpiTone.Warning
				},
				new ReportKpiCardItem
				{
					Label = "Crecimiento",
					Value = $"{sales.GrowthPercentage:N2} %",
					Subtitle = "Primer vs último período",
					Icon = Icons.Material.Filled.TrendingUp,
					Tone = sales.GrowthPercentage >= 0 ? EnterpriseKpiTone.Success : EnterpriseKpiTone.Danger
				}
			};
		}
	}
}
