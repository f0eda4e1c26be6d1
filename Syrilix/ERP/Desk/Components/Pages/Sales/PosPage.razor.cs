/*
 * Point-of-sale page whose open sales are tabbed sessions in the injected PosStateContainer,
 * reached through Session. A product found by code, barcode or search (and by variant when it has
 * any) fills the session's input fields. AddInputItem turns those fields into a sale line, and
 * Recalculate applies promotions, refreshes the totals and saves the state. ChargeAsync collects
 * payment through the dialog for the chosen method and then saves the sale. When offline, or when
 * the service answers with the request's own id, the sale is stored locally instead. After a
 * server save the tab is reset and the document is shown: the Ventas dialog for invoices, or the
 * ticket printer with a preview fallback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Shared.Dialogs;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Client;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Payment;
using Syrilix.ERP.Models.Pricing;
using Syrilix.ERP.Models.Sale;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// Punto de venta (/pos): ventas en pestañas (PosStateContainer), cliente, artículos por código o búsqueda con cantidad y precio,
/// totales con promociones, cobro con el diálogo del medio de pago, guardado con el servicio de ventas, luego el comprobante
/// (Ventas) o el ticket por la ticketera. Con ?ticketId= carga ese ticket para facturarlo.
/// </summary>
public partial class PosPage : ComponentBase, IDisposable
{
	/// <summary>Los medios de pago con el nombre que muestran el cierre de caja y el comprobante.</summary>
	private static readonly Dictionary<PaymentMethodCode, string> PaymentLabels = new()
	{
		[PaymentMethodCode.Cash] = "Efectivo",
		[PaymentMethodCode.MercadoPagoQR] = "Mercado Pago QR",
		[PaymentMethodCode.Postnet] = "Tarjetas (Postnet)",
		[PaymentMethodCode.BankTransfer] = "Transf. Bancarias",
		[PaymentMethodCode.OnAccount] = "Cuenta Corriente",
		[PaymentMethodCode.Cheque] = "Cheques",
		[PaymentMethodCode.ModoQR] = "Otros QR (Modo/Billeteras)"
	};

	/// <summary>
	/// Read from the ?ticketId= query string; when set, initialisation opens a new tab holding that
	/// ticket.
	/// </summary>
	[SupplyParameterFromQuery] public Guid? TicketId { get; set; }

	[Inject] private PosStateContainer PosState { get; set; } = default!;
	[Inject] private PosConfigurationService PosConfigurationService { get; set; } = default!;
	[Inject] private PosOfflineService PosOfflineService { get; set; } = default!;
	[Inject] private IConnectivityStatusService ConnectivityService { get; set; } = default!;
	[Inject] private ICatalogSyncService CatalogSyncService { get; set; } = default!;
	[Inject] private ISaleService SaleService { get; set; } = default!;
	[Inject] private IProductService ProductService { get; set; } = default!;
	[Inject] private IClientService ClientService { get; set; } = default!;
	[Inject] private ICompanyService CompanyService { get; set; } = default!;
	[Inject] private ITicketPrinterService TicketPrinterService { get; set; } = default!;
	[Inject] private IDialogService DialogService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;

	/// <summary>
	/// Document type for the next save; ShowIssuedDocumentAsync opens the Ventas dialog for any
	/// value except Ticket, which is printed instead.
	/// </summary>
	private SourceCode _source = SourceCode.FacturaElectronica;
	/// <summary>
	/// The full product behind the input line. AddInputItem requires it and takes code, size, color
	/// and barcode from it. It lives only in this component, not in the saved session.
	/// </summary>
	private GetProductResponse? _inputProduct;
	private bool _isSaving;

	/// <summary>
	/// Evaluated on every access rather than cached, so it always returns PosState.ActiveSession at
	/// that moment.
	/// </summary>
	private PosSession Session => PosState.ActiveSession;

	protected override async Task OnInitializedAsync()
	{
		// Subscribed before InitializeAsync so that changes raised during initialisation re-render
		// the page; Dispose removes the handler.
		PosState.OnChange += OnStateChanged;
		await PosState.InitializeAsync();
		// Skips re-initialisation when a POS configuration is already current.
		if (PosConfigurationService.CurrentPos is null)
		{
			await PosConfigurationService.InitializeAsync();
		}
		PosOfflineService.StartSyncWorker();

		// The ticket is loaded before the catalogue sync, so its tab appears without waiting for
		// the sync.
		if (TicketId is { } ticketId)
		{
			await LoadTicketAsync(ticketId);
		}
		if (!ConnectivityService.IsOffline) // the local catalogue that the product and client services read while offline
		{
			await CatalogSyncService.SyncAllAsync();
		}
	}

	/// <summary>
	/// OnChange may be raised outside the renderer's synchronization context, so the re-render is
	/// marshalled through InvokeAsync; the returned task is not awaited.
	/// </summary>
	private void OnStateChanged() => InvokeAsync(StateHasChanged);

	private void OnTabChanged(int index)
	{
		// The chosen tab is stored and saved, so the active sale survives a reload of the state.
		PosState.ActiveSessionIndex = index;
		PosState.SaveState();
	}

	/// <summary>El ticket a facturar: su cliente y sus artículos en una venta nueva que lo referencia.</summary>
	private async Task LoadTicketAsync(Guid ticketId)
	{
		var response = await SaleService.GetTicketAsync(ticketId);
		if (response is not { Status: true, Data: not null })
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar el ticket.", Severity.Error);
			return;
		}

		// A new tab titled with the ticket's invoice number is opened, and the assignments below
		// go through Session.
		PosState.AddNewSession($"Ticket {response.Data.InvoiceNumber}");
		Session.TicketId = ticketId;
		// A ticket with an empty client id gets a default PosClient instead of a named one.
		Session.CurrentClient = response.Data.ClientId == Guid.Empty
			? new PosClient()
			: new PosClient { Id = response.Data.ClientId, Name = response.Data.ClientName, IsAnonymous = false };
		Session.SaleItems = response.Data.SaleProducts ?? [];
		// Reverse lookup from the stored label to the method. A label that is missing or does not
		// match gives default(PaymentMethodCode).
		Session.SelectedPaymentMethod = PaymentLabels.FirstOrDefault(p => p.Value == response.Data.PaymentInfo?.PaymentType).Key;
		// A loaded ticket is always billed as an electronic invoice, whatever _source held before.
		_source = SourceCode.FacturaElectronica;
		Recalculate();
	}

	private async Task OnClientChangedAsync(Guid? clientId)
	{
		// Clearing the client picker restores a default PosClient and saves, without calling the
		// client service.
		if (clientId is not { } id)
		{
			Session.CurrentClient = new PosClient();
			PosState.SaveState();
			return;
		}

		var response = await ClientService.GetClientAsync(new GetClientRequest { ClientId = id });
		if (response is { Status: true, Data: not null })
		{
			// A null CUIT/CUIL becomes an empty string, and the tab is renamed after the client.
			Session.CurrentClient = new PosClient { Id = id, Name = response.Data.Name, Cuit = response.Data.CuitOrCuil ?? string.Empty, IsAnonymous = false };
			Session.TabName = response.Data.Name;
			PosState.SaveState();
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar el cliente.", Severity.Error);
		}
	}

	private async Task OnCodeKeyDownAsync(KeyboardEventArgs e)
	{
		// Only Enter or NumpadEnter with a code that is not blank starts a lookup.
		if (e.Key is not ("Enter" or "NumpadEnter") || string.IsNullOrWhiteSpace(Session.InputProductCode))
		{
			return;
		}

		var code = Session.InputProductCode.Trim();
		// A code that parses as int is searched as ProductCode, and anything else as a barcode.
		// For example, "1234" becomes ProductCode 1234, while a 13-digit barcode exceeds
		// int.MaxValue and so goes to BarCode.
		var request = int.TryParse(code, out var productCode) ? new GetProductRequest { ProductCode = productCode } : new GetProductRequest { BarCode = code };
		var response = await ProductService.GetProductAsync(request);
		if (response is { Status: true, Data: not null })
		{
			await SetInputProductAsync(response.Data);
		}
		else
		{
			Snackbar.Add($"No se encontró un producto con el código {code}.", Severity.Warning);
		}
	}

	private async Task OpenProductSearchAsync()
	{
		var dialog = await DialogService.ShowAsync<ProductSearchDialog>("Buscar Producto", new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true });
		var result = await dialog.Result;
		// Only a confirmed ProductItem is used. The full product is then fetched by id, and a
		// failed fetch is ignored without a message.
		if (result is { Canceled: false, Data: ProductItem item })
		{
			var response = await ProductService.GetProductAsync(item.ProductId);
			if (response is { Status: true, Data: not null })
			{
				await SetInputProductAsync(response.Data);
			}
		}
	}

	/// <summary>El producto elegido pasa a la línea de ingreso; uno con variantes pide antes cuál (VariantSelectorDialog).</summary>
	private async Task SetInputProductAsync(GetProductResponse product)
	{
		// Products with variants need a choice first. Each variant's shown stock is the sum of
		// CurrentStock over its stock settings, so settings of 3 and 5 show 8.
		if (product.Variants.Count > 0)
		{
			var parameters = new DialogParameters
			{
				{ nameof(VariantSelectorDialog.ProductName), product.Name },
				{ nameof(VariantSelectorDialog.Variants), product.Variants.Select(v => new VariantSelectorDialog.ProductVariantItemDto
					{
						ProductId = v.ProductId, Name = v.Name, Size = v.Size, Color = v.Color, Barcode = v.Barcode, Price = v.Price,
						Stock = v.StockSettings.Sum(s => s.CurrentStock)
					}).ToList() }
			};
			var dialog = await DialogService.ShowAsync<VariantSelectorDialog>("Seleccionar variante", parameters);
			var result = await dialog.Result;
			if (result is not { Canceled: false, Data: VariantSelectorDialog.ProductVariantItemDto variant })
			{
				return;
			}
			// From here on the chosen variant's own response replaces the parent, so code, price
			// and IVA come from the variant.
			product = product.Variants.First(v => v.ProductId == variant.ProductId);
		}

		_inputProduct = product;
		Session.InputProductId = product.ProductId;
		Session.InputProductCode = product.ProductCode.ToString();
		Session.InputProductDesc = product.Name;
		Session.InputPrice = product.Price;
		Session.InputIvaRate = product.Iva;
		// A product without a unit abbreviation is entered as "UN".
		Session.InputUnitAbbreviation = product.UnitAbbreviation ?? "UN";
		Session.IsPromo = product.Promotion;
		Session.InputPromotionType = product.PromotionType;
		Session.InputPromotionDiscountPercent = product.PromotionDiscountPercent;
		Session.InputPromotionBuyQuantity = product.PromotionBuyQuantity;
		Session.InputPromotionPayQuantity = product.PromotionPayQuantity;
		Session.InputPromotionName = product.PromotionName;
		// A line is a service only when ProductTypeCode is exactly "Service".
		Session.InputIsService = product.ProductTypeCode == "Service";
	}

	private void AddInputItem()
	{
		// Needs both the session's product id and the in-memory product, since the line takes
		// fields from each.
		if (Session.InputProductId == Guid.Empty || _inputProduct is null)
		{
			Snackbar.Add("Ingrese el código del producto o búsquelo con F4.", Severity.Warning);
			return;
		}

		// The sequence follows the line count: with three lines, the new one gets Seq 4.
		Session.SaleItems.Add(new ProductModel
		{
			ProductId = Session.InputProductId,
			ProductCode = _inputProduct.ProductCode,
			Description = Session.InputProductDesc,
			Size = _inputProduct.Size ?? string.Empty,
			Color = _inputProduct.Color ?? string.Empty,
			Barcode = _inputProduct.Barcode,
			Seq = Session.SaleItems.Count + 1,
			Quantity = Session.InputQuantity,
			Price = Session.InputPrice,
			TaxRate = Session.InputIvaRate,
			UnitAbbreviation = Session.InputUnitAbbreviation,
			IsPromo = Session.IsPromo,
			PromotionType = Session.InputPromotionType,
			PromotionDiscountPercent = Session.InputPromotionDiscountPercent,
			PromotionBuyQuantity = Session.InputPromotionBuyQuantity,
			PromotionPayQuantity = Session.InputPromotionPayQuantity,
			PromotionName = Session.InputPromotionName,
			IsService = Session.InputIsService
		});

		// Only identity, description, quantity and price are cleared. The IVA, unit and promotion
		// inputs stay until SetInputProductAsync overwrites them.
		_inputProduct = null;
		Session.InputProductId = Guid.Empty;
		Session.InputProductCode = string.Empty;
		Session.InputProductDesc = string.Empty;
		Session.InputQuantity = 1;
		Session.InputPrice = 0;
		Recalculate();
	}

	private void RemoveItem(ProductModel item)
	{
		Session.SaleItems.Remove(item);
		Recalculate();
	}

	/// <summary>Los totales de la venta con las reglas de promoción (PromotionCalculationEngine).</summary>
	private void Recalculate()
	{
		// Promotions are applied to each line before the sums, so the totals read line values
		// after the promotion.
		foreach (var item in Session.SaleItems)
		{
			PromotionCalculationEngine.ApplyPromotion(item);
		}

		var totals = Session.Totals;
		// The raw subtotal ignores promotions: 3 units at 100 give 300, even if a promotion lowers
		// that line's TotalLine.
		totals.SubTotalRaw = Session.SaleItems.Sum(x => x.Price * x.Quantity);
		totals.PromotionsSummary = PromotionCalculationEngine.SummarizePromotions(Session.SaleItems);
		// One entry per distinct TaxRate, holding the sum of the TaxAmount of the lines at that
		// rate.
		totals.IvaBreakdown = Session.SaleItems.GroupBy(x => x.TaxRate).ToDictionary(g => g.Key, g => g.Sum(x => x.TaxAmount));
		totals.TotalFinal = Session.SaleItems.Sum(x => x.TotalLine);
		// Recalculate also persists the state, so every line change that goes through it is saved.
		PosState.SaveState();
	}

	private async Task ChargeAsync()
	{
		if (_isSaving)
		{
			return;
		}
		if (Session.SaleItems.Count == 0)
		{
			Snackbar.Add("Agregue al menos un producto a la venta.", Severity.Warning);
			return;
		}
		// OnAccount sales need an identified client, because the account belongs to one.
		if (Session.SelectedPaymentMethod == PaymentMethodCode.OnAccount && Session.CurrentClient.Id is null)
		{
			Snackbar.Add("Seleccione un cliente para vender en cuenta corriente.", Severity.Warning);
			return;
		}

		// A null result means the payment dialog was cancelled or did not complete. Nothing is
		// saved and _isSaving stays false.
		var payment = await CollectPaymentAsync();
		if (payment is null)
		{
			return;
		}

		_isSaving = true;
		// The wait screen cannot be closed by backdrop or Escape; it is closed in code.
		var wait = await DialogService.ShowAsync<WaitScreen>(string.Empty, new DialogParameters { { nameof(WaitScreen.Message), "Guardando la venta..." } },
			new DialogOptions { BackdropClick = false, CloseOnEscapeKey = false, NoHeader = true });
		try
		{
			var pos = PosConfigurationService.CurrentPos;
			var request = new SaveSaleRequest
			{
				InvoiceDt = DateTime.Now,
				ClientId = Session.CurrentClient.Id ?? Guid.Empty,
				CustomerSubDepartment = Session.CurrentClient.CustomerSubDepartment,
				WarehouseId = pos?.WarehouseId,
				TicketId = Session.TicketId,
				SaleOrderId = Session.SaleOrderId,
				DeliveryNoteId = Session.DeliveryNoteId,
				PastryOrderId = Session.PastryOrderId,
				DiscountComment = Session.DiscountComment,
				Source = _source,
				SaleProducts = Session.SaleItems,
				NetAmount = Session.SaleItems.Sum(x => x.NetAmount),
				Total = Session.Totals.TotalFinal,
				PosId = pos?.Number ?? 0,
				PosName = pos?.Name ?? string.Empty,
				PaymentInfo = payment,
				Payments = [payment]
			};

			// When offline the service is not called at all, and a null response selects the local
			// path below.
			var response = ConnectivityService.IsOffline ? null : await SaleService.SaveSaleAsync(request);
			if (response is null || response.Data?.EntityId == request.Id) // offline, or kept on this PC by SaleService's fallback (it answers with the sale's own id)
			{
				// The stored request includes the payment already collected. The tab is reset as
				// if the sale had succeeded.
				await PosOfflineService.SaveOfflineSaleAsync(request);
				Snackbar.Add("Sin conexión: la venta se guardó en este equipo y se enviará al volver la conexión.", Severity.Warning);
				PosState.ResetActiveSession();
				return;
			}

			// On a failed save the session keeps its lines, so the cashier can charge again.
			if (!response.Status || response.Data is null)
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo guardar la venta.", Severity.Error);
				return;
			}

			// The service's own message, when present, replaces the default text with the invoice
			// number.
			Snackbar.Add(string.IsNullOrEmpty(response.Message) ? $"Venta registrada. Comprobante {response.Data.InvoiceNumber}." : response.Message, Severity.Success);
			PosState.ResetActiveSession();
			// Closed before the document dialog opens, so that dialog is not hidden behind it.
			wait.Close();
			await ShowIssuedDocumentAsync(response.Data.EntityId);
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Also closes the wait screen on the offline return, the error return and after
			// exceptions.
			wait.Close();
			_isSaving = false;
		}
	}

	/// <summary>Abre el diálogo del medio de pago elegido; null si el cobro no se completó.</summary>
	private async Task<SalePaymentInfo?> CollectPaymentAsync()
	{
		var method = Session.SelectedPaymentMethod;
		var amount = Session.Totals.TotalFinal;
		// Starts as an approved payment for the full total. Cash, OnAccount and any method without
		// a case below return it as is.
		var payment = new SalePaymentInfo
		{
			PaymentType = PaymentLabels[method],
			PaymentProvider = method.ToString(),
			Amount = amount,
			PaymentDate = DateTime.Now,
			PaymentStatus = "approved"
		};
		var pos = PosConfigurationService.CurrentPos;
		// A fresh reference per charge, passed to the QR and Point dialogs and stored as
		// ExternalPaymentId for those methods.
		var reference = Guid.NewGuid().ToString();

		switch (method)
		{
			// A QR payment goes to the Point device dialog only when the POS has a device id;
			// otherwise the next case shows the QR dialog.
			case PaymentMethodCode.MercadoPagoQR when !string.IsNullOrEmpty(pos?.MercadoPagoPointDeviceId):
				var point = await ShowPaymentDialogAsync<MercadoPagoPointDialog>("Cobro con Mercado Pago Point", new DialogParameters
				{
					{ nameof(MercadoPagoPointDialog.Monto), amount },
					{ nameof(MercadoPagoPointDialog.CompanyId), pos.CompanyId },
					{ nameof(MercadoPagoPointDialog.DeviceId), pos.MercadoPagoPointDeviceId },
					{ nameof(MercadoPagoPointDialog.ExternalReference), reference }
				});
				// The dialog's payment id becomes the transaction number, and the generated
				// reference becomes the external id.
				return point is GetMercadoPagoPaymentResponse pointPayment ? WithTransaction(payment, pointPayment.PaymentId.ToString(), reference) : null;
			case PaymentMethodCode.MercadoPagoQR:
				var qr = await ShowPaymentDialogAsync<MercadoPagoPaymentDialog>("Cobro con Mercado Pago QR", new DialogParameters
				{
					{ nameof(MercadoPagoPaymentDialog.Monto), amount },
					{ nameof(MercadoPagoPaymentDialog.ExternalReference), reference },
					{ nameof(MercadoPagoPaymentDialog.PosId), pos?.MercadoPagoQrId ?? string.Empty },
					{ nameof(MercadoPagoPaymentDialog.PosName), pos?.Name ?? string.Empty }
				});
				return qr is GetMercadoPagoPaymentResponse qrPayment ? WithTransaction(payment, qrPayment.PaymentId.ToString(), reference) : null;
			case PaymentMethodCode.Postnet:
				var card = await ShowPaymentDialogAsync<PostnetDialog>("Cobro con tarjeta", new DialogParameters
				{
					{ nameof(PostnetDialog.Monto), amount },
					{ nameof(PostnetDialog.Label), Session.CurrentClient.FormattedLegalName }
				});
				// The card authorization code is used as both the transaction and the external id,
				// and is also kept in Session.LastExternalPaymentId.
				return card is PosNetTransactionResponse cardPayment ? WithTransaction(payment, cardPayment.AuthorizationCode, Session.LastExternalPaymentId = cardPayment.AuthorizationCode) : null;
			case PaymentMethodCode.BankTransfer or PaymentMethodCode.Cheque or PaymentMethodCode.ModoQR:
				var manual = await ShowPaymentDialogAsync<OfflinePaymentDialog>(PaymentLabels[method], new DialogParameters
				{
					{ nameof(OfflinePaymentDialog.Monto), amount },
					{ nameof(OfflinePaymentDialog.Title), PaymentLabels[method] }
				});
				// Manual methods return the number typed in the dialog as a string, used as both
				// the transaction and the external id.
				return manual is string transaction ? WithTransaction(payment, transaction, transaction) : null;
			default:
				return payment;
		}
	}

	/// <summary>
	/// Returns the dialog's Data only when it was not cancelled. Backdrop clicks are disabled, so
	/// the payment dialog cannot be dismissed by accident.
	/// </summary>
	private async Task<object?> ShowPaymentDialogAsync<TDialog>(string title, DialogParameters parameters) where TDialog : IComponent
	{
		var dialog = await DialogService.ShowAsync<TDialog>(title, parameters, new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false });
		var result = await dialog.Result;
		return result is { Canceled: false } ? result.Data : null;
	}

	/// <summary>
	/// Changes the instance passed in and returns it, so the caller keeps the same SalePaymentInfo.
	/// </summary>
	private static SalePaymentInfo WithTransaction(SalePaymentInfo payment, string transactionNumber, string externalId)
	{
		payment.TransactionNumber = transactionNumber;
		payment.ExternalPaymentId = externalId;
		return payment;
	}

	/// <summary>Una factura abre su comprobante (Ventas); un ticket sale por la ticketera del puesto.</summary>
	private async Task ShowIssuedDocumentAsync(Guid documentId)
	{
		// Every source except Ticket is shown in the Ventas dialog with the new document's id.
		if (_source != SourceCode.Ticket)
		{
			await DialogService.ShowAsync<Ventas>("Comprobante Generado", new DialogParameters
			{
				{ nameof(Ventas.InvoiceId), documentId },
				{ nameof(Ventas.SourceType), _source }
			}, new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
			return;
		}

		var ticket = await SaleService.GetTicketAsync(documentId);
		var company = await CompanyService.GetCompanyAsync();
		// Printing needs both the ticket and the company data; if either is missing, only an error
		// is shown.
		if (ticket is not { Status: true, Data: not null } || company is not { Status: true, Data: not null })
		{
			Snackbar.Add("No se pudieron obtener los datos del ticket para imprimir.", Severity.Error);
			return;
		}

		// Without a configured POS, a default item with UseTicketPrinter set is used.
		var currentPos = PosConfigurationService.CurrentPos ?? new PointOfSaleItem { UseTicketPrinter = true };
		// A failed print falls back to an on-screen preview of the same ticket.
		if (!await TicketPrinterService.ImprimirTicketAsync(ticket.Data, currentPos, company.Data))
		{
			Snackbar.Add("No se pudo imprimir el ticket. Verifique la conexión con la ticketera.", Severity.Warning);
			await DialogService.ShowAsync<TicketPreviewDialog>("Vista Previa de Ticket", new DialogParameters { { nameof(TicketPreviewDialog.TicketId), documentId } },
				new DialogOptions { MaxWidth = MaxWidth.Small, FullWidth = true });
		}
	}

	/// <summary>
	/// Removes the handler added in OnInitializedAsync, so the state container no longer calls this
	/// component after it is gone.
	/// </summary>
	public void Dispose() => PosState.OnChange -= OnStateChanged;
}
