/*
 * A cash desk page that works against one point of sale at a time, chosen by _posNumber, where 0
 * means none. On initialization it loads the active points of sale and picks the configured one or
 * else the first. It then loads that point's open session and today's sales. LoadSessionAsync
 * rebuilds the session summary from the session's movements. LoadRevenueAsync groups today's sales
 * by point of sale and gathers Mercado Pago sales with a numeric transaction number. Opening,
 * manual movements, closing and refunds each call a service or dialog, and on success or
 * confirmation they reload the parts the change affects: the session, the closures grid or the
 * revenue.
 */
using Syrilix.ERP.Client.Services.Finance;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Models.Finance;
using Syrilix.Shared.Utils.Extensions;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Finance;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models;
using Markdig;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;
/// <summary>
/// Signed totals of one session's movements, with expenses subtracted; AmountsByPaymentWay is keyed
/// by payment way id and filled by LoadSessionAsync.
/// </summary>
public class DynamicPosRevenueSummary
{
	public decimal TotalAmount { get; set; }
	public int Count { get; set; }
	public string PosName { get; set; } = string.Empty;
	public Dictionary<Guid, decimal> AmountsByPaymentWay { get; set; } = new();
}

/// <summary>
/// Pantalla de caja (/finance): abre la sesión del punto de venta, muestra lo recaudado por medio de pago,
/// registra movimientos manuales, hace el arqueo o cierre con el conteo, lista los cierres y reembolsa cobros de Mercado Pago.
/// </summary>
public partial class Finance : ComponentBase
{
	[Inject] private ICashServiceClient CashServiceClient { get; set; } = default!;
	[Inject] private ICashRegisterService CashRegisterService { get; set; } = default!;
	[Inject] private Syrilix.ERP.Client.Services.Admin.IPointOfSaleServiceClient PointOfSaleService { get; set; } = default!;
	[Inject] private Syrilix.ERP.Desk.Services.Pos.PosConfigurationService PosConfigurationService { get; set; } = default!;
	[Inject] private Syrilix.ERP.Client.Services.ISaleService SaleService { get; set; } = default!;
	[Inject] private Syrilix.ERP.Client.Services.IMercadoPagoBlazorService MercadoPagoService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;

	/// <summary>
	/// Null until the grid reference is bound; callers check it before asking for a server reload.
	/// </summary>
	private MudDataGrid<SearchCashSessionsResponse>? _grid;
	/// <summary>
	/// Holds only points of sale whose Inactive flag is false.
	/// </summary>
	private List<Syrilix.Shared.Models.Admin.PointOfSaleItem> _pointsOfSale = [];
	private int _posNumber;
	private OpenCashSessionResponse? _session;
	private decimal _openingBalance;
	private bool _isBusy;
	private DynamicPosRevenueSummary _sessionSummary = new();
	/// <summary>
	/// Payment way names keyed by id from the current session's movements; reassigned only when an
	/// open session is found.
	/// </summary>
	private Dictionary<Guid, string> _paymentWayNames = [];
	private List<PosRevenueSummary> _revenue = [];
	private List<Syrilix.ERP.Models.Sale.SaleSummaryDto> _mercadoPagoSales = [];

	/// <summary>
	/// Empty when no listed point of sale has _posNumber, including when it is 0.
	/// </summary>
	private string PosName => _pointsOfSale.FirstOrDefault(p => p.Number == _posNumber)?.Name ?? string.Empty;

	protected override async Task OnInitializedAsync()
	{
		var response = await PointOfSaleService.GetPointOfSalesAsync();
		// A failed load does not stop initialization; the list stays empty and the fallback below
		// can end at 0.
		if (response is { Status: true, Data: not null })
		{
			_pointsOfSale = response.Data.Where(p => !p.Inactive).ToList();
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudieron cargar los puntos de venta.", Severity.Error);
		}

		// The POS configuration is initialized only when nothing is loaded yet.
		if (PosConfigurationService.CurrentPos is null)
		{
			await PosConfigurationService.InitializeAsync();
		}
		// The order is the configured point of sale, then the first active one, then 0; a
		// configured point of sale wins even if it was filtered out as inactive.
		_posNumber = PosConfigurationService.CurrentPos?.Number ?? _pointsOfSale.FirstOrDefault()?.Number ?? 0;
		await LoadSessionAsync();
		// Revenue covers every point of sale, so OnPosChangedAsync does not reload it.
		await LoadRevenueAsync();
	}

	private async Task OnPosChangedAsync(int posNumber)
	{
		_posNumber = posNumber;
		await LoadSessionAsync();
		if (_grid is not null)
		{
			await _grid.ReloadServerData();
		}
	}

	/// <summary>La sesión abierta del punto de venta y sus movimientos sumados por medio de pago.</summary>
	private async Task LoadSessionAsync()
	{
		// Reset first so that every early return leaves no session and an empty summary carrying
		// the current POS name.
		_session = null;
		_sessionSummary = new DynamicPosRevenueSummary { PosName = PosName };
		if (_posNumber == 0)
		{
			return;
		}

		var active = await CashServiceClient.GetActiveSessionAsync(_posNumber);
		// Both a failed call and no open session leave _session null, without a snackbar.
		if (active is not { Status: true, Data: not null })
		{
			return;
		}
		_session = active.Data;

		var movements = await CashRegisterService.SearchCashMovementsAsync(new SearchCashRegisterRequest { CashSessionId = _session.SessionId, PageIndex = 0, PageSize = 1000 });
		// The movement response's Status is not checked; missing data yields an empty list and a
		// zero summary.
		var items = movements.Data?.Items ?? [];
		// Expenses count negative and every other type positive; for example cash income 100 plus
		// cash expense 30 gives 70 for cash, total 70 and count 2.
		static decimal Signed(SearchCashRegisterResponse m) => m.Type == "Expense" ? -m.Amount : m.Amount;
		// When one id carries different names, the first movement's name is kept.
		_paymentWayNames = items.GroupBy(m => m.PaymentWayId).ToDictionary(g => g.Key, g => g.First().PaymentWayName);
		_sessionSummary.Count = items.Count;
		_sessionSummary.TotalAmount = items.Sum(Signed);
		_sessionSummary.AmountsByPaymentWay = items.GroupBy(m => m.PaymentWayId).ToDictionary(g => g.Key, g => g.Sum(Signed));
	}

	/// <summary>Lo vendido hoy por punto de venta (sin presupuestos) y los cobros de Mercado Pago que se pueden reembolsar.</summary>
	private async Task LoadRevenueAsync()
	{
		var response = await SaleService.SearchSalesAsync(new Syrilix.ERP.Models.Sale.SearchSalesReport
		{
			DateFrom = DateTime.Today.ToLocalUtcStart(),
			DateTo = DateTime.Today.ToLocalUtcEndInclusive(),
			PageIndex = 0,
			PageSize = 1000
		});
		// Sales whose Source is SourceCode.Presupuesto are left out of both the totals and the
		// refund list.
		var sales = (response.Data?.Items ?? []).Where(s => s.Source != (int)SourceCode.Presupuesto).ToList();
		// Case-insensitive substring match; a null PaymentType is treated as empty and never
		// counts as Mercado Pago.
		static bool IsMercadoPago(Syrilix.ERP.Models.Sale.SaleSummaryDto s) => (s.PaymentType ?? string.Empty).Contains("Mercado Pago", StringComparison.OrdinalIgnoreCase);

		// For one point of sale with 100 "Efectivo", 50 with no payment type, 80 Mercado Pago and
		// 40 by card, this gives cash 150, Mercado Pago 80 and total 270, since the total includes
		// every payment type.
		_revenue = sales.GroupBy(s => s.PosName ?? string.Empty).Select(g => new PosRevenueSummary
		{
			PosName = g.Key,
			Count = g.Count(),
			CashAmount = g.Where(s => string.IsNullOrEmpty(s.PaymentType) || s.PaymentType == "Efectivo").Sum(s => s.Total),
			MpAmount = g.Where(IsMercadoPago).Sum(s => s.Total),
			TotalAmount = g.Sum(s => s.Total)
		}).ToList();
		// Keeps only sales whose TransactionNumber parses as a long, the form RefundAsync passes
		// on as the payment id.
		_mercadoPagoSales = sales.Where(s => IsMercadoPago(s) && long.TryParse(s.TransactionNumber, out _)).ToList();
	}

	private async Task<GridData<SearchCashSessionsResponse>> LoadClosuresAsync(GridState<SearchCashSessionsResponse> state, CancellationToken ct)
	{
		// Sends null rather than 0 when no point of sale is selected, and "CloseDt desc" as the
		// default order for MapState.
		var request = new SearchCashSessionsRequest { PosId = _posNumber == 0 ? null : _posNumber };
		request.MapState(state, "CloseDt desc");
		var response = await CashServiceClient.SearchSessionsAsync(request, ct);
		if (response is { Status: true, Data: not null })
		{
			return response.ToGridData();
		}

		// Returns an empty GridData on failure so the grid shows no rows instead of throwing.
		Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudieron cargar los cierres de caja.", Severity.Error);
		return new GridData<SearchCashSessionsResponse>();
	}

	private async Task OpenSessionAsync()
	{
		// There is no catch, so an exception propagates, but finally still clears _isBusy.
		_isBusy = true;
		try
		{
			// The session opens for the current point of sale with the entered opening balance;
			// only a successful answer triggers the session reload.
			var response = await CashServiceClient.OpenSessionAsync(new OpenCashSessionRequest { PosId = _posNumber, PosName = PosName, OpeningBalance = _openingBalance });
			if (response.Status)
			{
				Snackbar.Add("Caja abierta.", Severity.Success);
				await LoadSessionAsync();
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo abrir la caja.", Severity.Error);
			}
		}
		finally
		{
			_isBusy = false;
		}
	}

	private async Task ManualMovementAsync()
	{
		var dialog = await DialogService.ShowAsync<ManualCashMovementDialog>("Movimiento de caja", new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
		var result = await dialog.Result;
		// A canceled dialog leaves the summary as it was; only a confirmed movement reloads the
		// session.
		if (result is { Canceled: false })
		{
			await LoadSessionAsync();
		}
	}

	private async Task ShowMovementsAsync(Guid sessionId, DateTime closeDt)
	{
		var parameters = new DialogParameters
		{
			{ nameof(CashSessionMovementsDialog.SessionId), sessionId },
			{ nameof(CashSessionMovementsDialog.CloseDt), closeDt }
		};
		// The dialog's result is not awaited, because it only displays data.
		await DialogService.ShowAsync<CashSessionMovementsDialog>("Movimientos de la sesión", parameters, new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true });
	}

	private async Task CloseSessionAsync()
	{
		if (_session is null)
		{
			return;
		}

		// Passes the session's expected amounts per payment way, as returned by the server, to the
		// closing dialog.
		var parameters = new DialogParameters
		{
			{ nameof(Sales.CashCloseDialog.SessionId), _session.SessionId },
			{ nameof(Sales.CashCloseDialog.CalculatedCash), _session.CalculatedCash },
			{ nameof(Sales.CashCloseDialog.CalculatedMp), _session.CalculatedMp },
			{ nameof(Sales.CashCloseDialog.CalculatedCard), _session.CalculatedCard },
			{ nameof(Sales.CashCloseDialog.CalculatedBank), _session.CalculatedBank },
			{ nameof(Sales.CashCloseDialog.CalculatedCheque), _session.CalculatedCheque },
			{ nameof(Sales.CashCloseDialog.CalculatedOtherQr), _session.CalculatedOtherQr },
			{ nameof(Sales.CashCloseDialog.CalculatedOnAccount), _session.CalculatedOnAccount }
		};
		var dialog = await DialogService.ShowAsync<Sales.CashCloseDialog>("Arqueo / Cierre de caja", parameters, new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true });
		var result = await dialog.Result;
		if (result is { Canceled: false })
		{
			await LoadSessionAsync();
			// The closures grid is reloaded so the new closure appears in the list.
			if (_grid is not null)
			{
				await _grid.ReloadServerData();
			}
		}
	}

	private async Task RefundAsync(Syrilix.ERP.Models.Sale.SaleSummaryDto sale)
	{
		var dialog = await DialogService.ShowAsync<MercadoPagoRefundDialog>("Reembolso Mercado Pago");
		var result = await dialog.Result;
		// Goes on only when the dialog was confirmed and returned a string, which becomes the
		// refund reason.
		if (result is not { Canceled: false, Data: string reason })
		{
			return;
		}

		// TransactionNumber is parsed as the Mercado Pago payment id.
		var response = await MercadoPagoService.RefundPaymentAsync(long.Parse(sale.TransactionNumber!), reason);
		if (response.Status)
		{
			Snackbar.Add("Reembolso realizado.", Severity.Success);
			// Only revenue is reloaded after a refund; the session summary is left as it was.
			await LoadRevenueAsync();
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo realizar el reembolso.", Severity.Error);
		}
	}
}
