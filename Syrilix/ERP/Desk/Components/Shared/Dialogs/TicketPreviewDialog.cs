/*
 * Renders a MudBlazor dialog that previews a sale or ticket as a receipt-style document and lets
 * the user open it as a PDF or send it to the local ticket printer. OnInitializedAsync loads the
 * print data once, either by sale id or by ticket id. It then derives the totals, the document
 * number, the title and letter, and the QR and logo images into fields. BuildRenderTree and its
 * helpers only read that state, and they switch between a spinner, an error alert and the receipt
 * according to `_loading` and whether a ticket was loaded. The header buttons stay disabled while
 * `_loading` is true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syrilix.ERP.Client.Services;
using static Syrilix.ERP.Client.Services.ReportService;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models.Pricing;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;
using Syrilix.Shared.Utils.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using MudBlazor;
using Color = MudBlazor.Color;
using Size = MudBlazor.Size;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs
{
	public class TicketPreviewDialog : ComponentBase
	{
		/// <summary>
		/// Raw markup reused between every receipt section. It is emitted with AddMarkupContent, so
		/// it is not HTML-encoded.
		/// </summary>
		private const string Separator = "<div class=\"ticket-separator\">------------------------------------------</div>";

		[Parameter] public Guid TicketId { get; set; }
		[Parameter] public Guid? SaleId { get; set; }
		/// <summary>
		/// Supplied by the enclosing MudDialog. Close uses it to cancel the dialog.
		/// </summary>
		[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

		[Inject] private IReportService ReportService { get; set; } = null!;
		[Inject] private ITicketPrinterService TicketPrinterService { get; set; } = null!;
		[Inject] private PosConfigurationService PosConfigurationService { get; set; } = null!;
		[Inject] private ISnackbar Snackbar { get; set; } = null!;
		[Inject] private IJSRuntime JSRuntime { get; set; } = null!;

		/// <summary>
		/// Null until loading ends, and stays null if both report calls fail or return nothing.
		/// RenderContent then shows the error alert.
		/// </summary>
		private TicketPrintDataResponse? _data;
		/// <summary>
		/// Starts true so the first render shows the spinner before OnInitializedAsync finishes. It
		/// is reset in `finally`, so the spinner always goes away, even on failure.
		/// </summary>
		private bool _loading = true;
		private string? _logoUrl;
		private string? _qrCodeBase64;

		/// <summary>
		/// The computed values below are filled only when a ticket is loaded. Otherwise they keep
		/// their defaults (0, "TICKET", "B", empty number).
		/// </summary>
		public decimal Subtotal { get; private set; }
		public decimal GeneralDiscount { get; private set; }
		public decimal TotalDiscount { get; private set; }
		public decimal TotalSurcharge { get; private set; }
		public bool IsFactura { get; private set; }
		/// <summary>
		/// Fallback chain: the ticket's PosName, then the name of the POS currently configured on
		/// this machine, then "Puesto N", then "Puesto 1". For "Puesto N", N is the ticket's
		/// PointOfSale if it is above 0, otherwise the company's ArcaPointOfSale. Example: empty
		/// PosName, no current POS, PointOfSale 0 and ArcaPointOfSale 5 gives "Puesto 5".
		/// </summary>
		public string CajeroDisplayName => !string.IsNullOrWhiteSpace(_data?.Ticket?.PosName)
			? _data.Ticket.PosName
			: (PosConfigurationService.CurrentPos != null && !string.IsNullOrWhiteSpace(PosConfigurationService.CurrentPos.Name))
				? PosConfigurationService.CurrentPos.Name
				: (_data?.Ticket?.PointOfSale > 0 || _data?.Company?.ArcaPointOfSale.HasValue == true)
					? $"Puesto {(_data?.Ticket?.PointOfSale > 0 ? _data.Ticket.PointOfSale : _data.Company.ArcaPointOfSale!.Value)}"
					: "Puesto 1";

		public List<PromotionSummaryGroup> PromoSummaries { get; private set; } = new();
		public string FullComprobanteNumber { get; private set; } = string.Empty;
		public string ComprobanteTitle { get; private set; } = "TICKET";
		public string ComprobanteLetra { get; private set; } = "B";
		/// <summary>
		/// Shows the current local time only until a ticket's InvoiceDt replaces it.
		/// </summary>
		private DateTime LocalDate { get; set; } = DateTime.Now;

		protected override async Task OnInitializedAsync()
		{
			try
			{
				_loading = true;
				// A non-empty SaleId takes priority over TicketId. The same test later marks the
				// document as a factura.
				if (SaleId.HasValue && SaleId.Value != Guid.Empty)
				{
					_data = await ReportService.GetSalePrintDataAsync(SaleId.Value);
				}
				else
				{
					_data = await ReportService.GetTicketPrintDataAsync(TicketId);
				}

				if (_data?.Ticket != null)
				{
					// Gross subtotal before any discount or surcharge. Example: 2 × 150 plus 1 ×
					// 80 gives 380.
					Subtotal = _data.Ticket.SaleProducts?.Sum(x => x.Quantity * x.Price) ?? 0;
					PromoSummaries = PromotionCalculationEngine.SummarizePromotions(_data.Ticket.SaleProducts);
					// The general discount leaves out promo lines that carry a promo discount,
					// because those amounts are shown per promotion in PromoSummaries instead. A
					// promo line with PromoDiscountAmount 0 still counts here. TotalDiscount
					// includes every line.
					GeneralDiscount = _data.Ticket.SaleProducts?.Where(x => !x.IsPromo || x.PromoDiscountAmount == 0).Sum(x => x.DiscountAmountWhitTax) ?? 0;
					TotalDiscount = _data.Ticket.SaleProducts?.Sum(x => x.DiscountAmountWhitTax) ?? 0;
					TotalSurcharge = _data.Ticket.SaleProducts?.Sum(x => x.SurchargeAmountWhitTax) ?? 0;

					// Every date shown on the receipt comes from InvoiceDt after conversion with
					// ToArgentinaTime.
					LocalDate = _data.Ticket.InvoiceDt.ToArgentinaTime();
					// Any one of these signals makes the document a factura: a sale id, a CAE, a
					// FacturaElectronica or "2" source, or an invoice type of A, B, C or M. This
					// flag drives the title, the letter, the fiscal header lines, the number
					// format and the PDF button.
					IsFactura = (SaleId.HasValue && SaleId.Value != Guid.Empty) || !string.IsNullOrEmpty(_data.Ticket.CAE) || _data.Ticket.Source == "FacturaElectronica" || _data.Ticket.Source == "FacturaElectronica" || _data.Ticket.Source == "2" || _data.Ticket.InvoiceType is "A" or "B" or "C" or "M";

					// Formatear el número de comprobante con padding automático
					var ptoVta = _data.Ticket.PointOfSale > 0 ? _data.Ticket.PointOfSale : _data.Company.ArcaPointOfSale.GetValueOrDefault(1);
					// The point of sale is padded to 4 digits. The ticket's value is used if
					// positive, else the company's ArcaPointOfSale, else 1. Example: 3 becomes
					// "0003".
					var pvFormatted = ptoVta.ToString("D4");
					// A numeric invoice number is padded to 8 digits: "125" becomes "00000125". A
					// number that does not parse yields "00000000" here and is then left-padded as
					// raw text. For example, "A-12" becomes "0000A-12".
					var cbFormatted = (long.TryParse(_data.Ticket.InvoiceNumber, out var cb) ? cb : 0).ToString("D8");
					if (cbFormatted == "00000000" && !string.IsNullOrWhiteSpace(_data.Ticket.InvoiceNumber))
					{
						cbFormatted = _data.Ticket.InvoiceNumber.PadLeft(8, '0');
					}

					// A remito (source "Remito" or "6") uses the fiscal "PPPP-NNNNNNNN" format
					// even when it is not a factura.
					var esRemito = _data.Ticket.Source == "Remito" || _data.Ticket.Source == "6";
					if (IsFactura || esRemito)
					{
						FullComprobanteNumber = $"{pvFormatted}-{cbFormatted}";
					}
					else
					{
						// Plain tickets show the number without leading zeros. "000125" parses to
						// "125". Text that does not parse has its leading zeros trimmed. A null or
						// empty number ends up as "0".
						var ticketNum = !long.TryParse(_data.Ticket.InvoiceNumber, out var tn) ? _data.Ticket.InvoiceNumber?.TrimStart('0') ?? "0" : tn.ToString();
						FullComprobanteNumber = string.IsNullOrWhiteSpace(ticketNum) ? "0" : ticketNum;
					}

					ComprobanteTitle = IsFactura ? "FACTURA" : "TICKET";
					// The letter falls back to "B" when the ticket has no InvoiceType. It is shown
					// only in factura titles.
					ComprobanteLetra = !string.IsNullOrEmpty(_data.Ticket.InvoiceType) ? _data.Ticket.InvoiceType : "B";

					// A QR code is built only when the ticket carries QR text. If generation
					// throws, the image is simply left out and the rest of the preview still
					// loads.
					if (!string.IsNullOrWhiteSpace(_data.Ticket.QrCodeAfip))
					{
						try
						{
							var pngBytes = GenerarQrAfip(_data.Ticket.QrCodeAfip);
							_qrCodeBase64 = "data:image/png;base64," + Convert.ToBase64String(pngBytes);
						}
						catch
						{
							_qrCodeBase64 = null;
						}
					}
				}

				if (_data?.Logo != null && _data.Logo.Length > 0)
				{
					// The logo bytes are embedded as a PNG data URL, so no separate request is
					// needed to display them.
					_logoUrl = "data:image/png;base64," + Convert.ToBase64String(_data.Logo);
				}
			}
			catch (Exception ex)
			{
				// Any failure during loading is reported in a snackbar and swallowed. The dialog
				// then shows whatever state was set before the exception.
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar vista previa del comprobante", ex.Message);
			}
			finally
			{
				_loading = false;
			}
		}

		/// <summary>
		/// Builds the PNG with error-correction level Q, 10 pixels per module and a quiet zone
		/// around the code. Every QRCoder object is disposed when the method returns.
		/// </summary>
		private static byte[] GenerarQrAfip(string text)
		{
			using var qrGenerator = new QRCoder.QRCodeGenerator();
			using var qrCodeData = qrGenerator.CreateQrCode(text, QRCoder.QRCodeGenerator.ECCLevel.Q);
			using var qrCode = new QRCoder.PngByteQRCode(qrCodeData);
			return qrCode.GetGraphic(10, drawQuietZones: true);
		}

		private async Task OpenPdfAsync()
		{
			// Uses the same id priority as loading: the sale id when present, otherwise the ticket
			// id. Nothing happens if both are empty.
			var id = SaleId.HasValue && SaleId.Value != Guid.Empty ? SaleId.Value : TicketId;
			if (id == Guid.Empty) return;

			try
			{
				Snackbar.Add("Generando PDF de la factura...", Severity.Info);
				var stream = await ReportService.GenerateInvoicePdfAsync(id);
				if (stream == null)
				{
					Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
					return;
				}

				// The file name embeds the id, so regenerating the same document overwrites the
				// previous cached copy.
				var fileName = $"Factura_{id}.pdf";

				try
				{
					// First choice: save into the app cache directory and open the file with the
					// platform's default viewer.
					string defaultPath = FileSystem.CacheDirectory;
					string fullPath = Path.Combine(defaultPath, fileName);
					using (var localStream = File.Create(fullPath))
					{
						await stream.CopyToAsync(localStream);
					}

					await Launcher.Default.OpenAsync(new OpenFileRequest
					{
						File = new ReadOnlyFile(fullPath)
					});

					Snackbar.Add(Err.Ui.PdfOpened, Severity.Success);
				}
				catch
				{
					// Fallback when saving or launching fails. The copy may already have advanced
					// the stream, so it is rewound when possible. The stream is then handed to the
					// `downloadFileFromStream` JS function as a browser download.
					if (stream.CanSeek) stream.Position = 0;
					using var streamRef = new Microsoft.JSInterop.DotNetStreamReference(stream);
					await JSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
					Snackbar.Add(Err.Ui.PdfDownloaded, Severity.Success);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "abrir PDF", ex.Message);
			}
		}

		private async Task PrintPhysicalAsync()
		{
			if (_data?.Ticket == null) return;

			try
			{
				Snackbar.Add(IsFactura ? "Enviando factura a la impresora local..." : "Enviando ticket a la impresora local...", Severity.Info);
				// Without a configured POS, printing still runs with a new PointOfSaleItem that
				// has only UseTicketPrinter set. A false result and a thrown exception produce
				// different messages.
				var success = await TicketPrinterService.ImprimirTicketAsync(_data.Ticket, PosConfigurationService.CurrentPos ?? new PointOfSaleItem { UseTicketPrinter = true }, _data.Company, _data.Logo);
				if (success)
				{
					Snackbar.Add("Impresión enviada con éxito.", Severity.Success);
				}
				else
				{
					Snackbar.Add("No se pudo imprimir. Verifique la conexión con la ticketera física.", Severity.Error);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "imprimir", ex.Message);
			}
		}

		/// <summary>
		/// Cancel closes the dialog without a result value.
		/// </summary>
		private void Close() => MudDialog.Cancel();

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudBlazor.MudDialog>(0);
			builder.AddAttribute(1, "Class", "ticket-preview-dialog");
			builder.AddAttribute(2, "TitleContent", (RenderFragment)RenderTitle);
			builder.AddAttribute(3, "DialogContent", (RenderFragment)RenderContent);
			// The actions area is left empty on purpose because the PDF, print and close buttons
			// are rendered in the title bar instead.
			builder.AddAttribute(4, "DialogActions", (RenderFragment)(_ => { }));
			builder.CloseComponent();
		}

		/// <summary>
		/// Wraps plain text as a RenderFragment so it can be passed as ChildContent to MudBlazor
		/// components. The text is encoded, not parsed as markup.
		/// </summary>
		private static RenderFragment Text(string text) => b => b.AddContent(0, text);

		private void RenderTitle(RenderTreeBuilder builder)
		{
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "d-flex align-center w-100 pr-4");

			builder.OpenElement(12, "div");
			builder.AddAttribute(13, "class", "d-flex align-center gap-2");
			builder.OpenComponent<MudIcon>(14);
			builder.AddAttribute(15, "Icon", IsFactura ? Icons.Material.Filled.Description : Icons.Material.Filled.Receipt);
			builder.AddAttribute(16, "Color", Color.Primary);
			builder.CloseComponent();
			builder.OpenComponent<MudText>(17);
			builder.AddAttribute(18, "Typo", Typo.h6);
			builder.AddAttribute(19, "ChildContent", Text(IsFactura ? "Vista Previa de Factura" : "Vista Previa de Ticket"));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenComponent<MudSpacer>(20);
			builder.CloseComponent();

			builder.OpenElement(21, "div");
			builder.AddAttribute(22, "class", "d-flex align-center gap-2");
			// The PDF button is offered only for facturas. The print button is always present.
			if (IsFactura)
			{
				builder.OpenComponent<MudButton>(23);
				builder.AddAttribute(24, "StartIcon", Icons.Material.Filled.PictureAsPdf);
				builder.AddAttribute(25, "Color", Color.Secondary);
				builder.AddAttribute(26, "Variant", Variant.Filled);
				builder.AddAttribute(27, "Size", Size.Small);
				builder.AddAttribute(28, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenPdfAsync));
				builder.AddAttribute(29, "Disabled", _loading);
				builder.AddAttribute(30, "ChildContent", Text("Ver PDF"));
				builder.CloseComponent();
			}
			builder.OpenComponent<MudButton>(31);
			builder.AddAttribute(32, "StartIcon", Icons.Material.Filled.Print);
			builder.AddAttribute(33, "Color", Color.Primary);
			builder.AddAttribute(34, "Variant", Variant.Filled);
			builder.AddAttribute(35, "Size", Size.Small);
			builder.AddAttribute(36, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintPhysicalAsync));
			builder.AddAttribute(37, "Disabled", _loading);
			builder.AddAttribute(38, "ChildContent", Text("Imprimir"));
			builder.CloseComponent();
			builder.OpenComponent<MudIconButton>(39);
			builder.AddAttribute(40, "Icon", Icons.Material.Filled.Close);
			builder.AddAttribute(41, "Color", Color.Default);
			builder.AddAttribute(42, "Size", Size.Small);
			builder.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
		}

		private void RenderContent(RenderTreeBuilder builder)
		{
			// Three states, checked in order: still loading, loaded without a ticket (failure or
			// empty response), and a ticket ready to show.
			if (_loading)
			{
				builder.OpenElement(50, "div");
				builder.AddAttribute(51, "class", "d-flex justify-content-center align-items-center py-8");
				builder.OpenComponent<MudProgressCircular>(52);
				builder.AddAttribute(53, "Color", Color.Primary);
				builder.AddAttribute(54, "Indeterminate", true);
				builder.CloseComponent();
				builder.CloseElement();
			}
			else if (_data?.Ticket == null)
			{
				builder.OpenComponent<MudAlert>(55);
				builder.AddAttribute(56, "Severity", Severity.Error);
				builder.AddAttribute(57, "ChildContent", Text("No se pudieron obtener los detalles del comprobante."));
				builder.CloseComponent();
			}
			else
			{
				RenderTicket(builder);
			}
		}

		private void RenderTicket(RenderTreeBuilder builder)
		{
			// Called only after RenderContent has confirmed that _data and its Ticket are not
			// null.
			var ticket = _data!.Ticket;
			var company = _data.Company;
			// Mirrors the number-format decision in OnInitializedAsync. Only documents that are
			// neither factura nor remito get the "not valid as invoice" banners.
			var esNoFiscal = !IsFactura && ticket.Source != "Remito" && ticket.Source != "6";

			builder.OpenElement(100, "div");
			builder.AddAttribute(101, "class", "ticket-container-wrapper");
			builder.OpenElement(102, "div");
			builder.AddAttribute(103, "class", "ticket-paper");

			if (_logoUrl != null)
			{
				builder.OpenElement(104, "div");
				builder.AddAttribute(105, "class", "ticket-logo-section");
				builder.OpenElement(106, "img");
				builder.AddAttribute(107, "src", _logoUrl);
				builder.AddAttribute(108, "alt", "Logo de la Empresa");
				builder.AddAttribute(109, "class", "ticket-logo");
				builder.CloseElement();
				builder.CloseElement();
			}

			builder.OpenElement(110, "div");
			builder.AddAttribute(111, "class", "ticket-header-info");
			AddTextDiv(builder, 112, "company-name", company.Name);
			if (!string.IsNullOrEmpty(company.BusinessName)) AddTextDiv(builder, 115, "company-sub", company.BusinessName);
			// The tax identifiers of the issuing company (CUIT, Ingresos Brutos, IVA condition)
			// appear only on facturas.
			if (IsFactura)
			{
				if (!string.IsNullOrWhiteSpace(company.CUIT)) AddTextDiv(builder, 118, null, "CUIT: " + company.CUIT);
				if (!string.IsNullOrWhiteSpace(company.IngBruto)) AddTextDiv(builder, 121, null, "Ingresos Brutos: " + company.IngBruto);
				if (!string.IsNullOrWhiteSpace(company.IvaName)) AddTextDiv(builder, 124, null, "IVA: " + company.IvaName);
			}
			if (!string.IsNullOrWhiteSpace(company.Address)) AddTextDiv(builder, 127, null, company.Address);
			if (!string.IsNullOrEmpty(company.Phone)) AddTextDiv(builder, 130, null, "Tel: " + company.Phone);
			builder.CloseElement();

			builder.AddMarkupContent(133, Separator);

			// Datos del Ticket / Factura
			builder.OpenElement(140, "div");
			builder.AddAttribute(141, "class", "ticket-details");
			if (esNoFiscal)
			{
				builder.AddMarkupContent(142, "<div style=\"text-align: center; font-weight: bold; font-size: 1.1rem;\">TICKET</div>");
				builder.AddMarkupContent(143, "<div style=\"text-align: center; font-size: 0.75rem; font-weight: bold;\">DOCUMENTO NO VALIDO COMO FACTURA</div>");
				builder.AddMarkupContent(144, Separator);
			}
			builder.OpenElement(145, "div");
			builder.OpenElement(146, "strong");
			// Example: a factura of letter A with number "0003-00000125" reads FACTURA "A" Nº:
			// 0003-00000125. A plain ticket reads TICKET Nº: 125.
			builder.AddContent(147, ComprobanteTitle + (IsFactura ? " \"" + ComprobanteLetra + "\"" : "") + " Nº:");
			builder.CloseElement();
			builder.AddContent(148, " " + FullComprobanteNumber);
			builder.CloseElement();
			AddFieldDiv(builder, 150, "FECHA:", LocalDate.ToString("dd/MM/yyyy HH:mm:ss"));
			AddFieldDiv(builder, 153, "CAJERO:", CajeroDisplayName);
			// A missing client name is shown as "Consumidor Final".
			AddFieldDiv(builder, 156, "CLIENTE:", ticket.ClientName ?? "Consumidor Final");
			if (!string.IsNullOrEmpty(ticket.DocNumber)) AddFieldDiv(builder, 159, "CUIT/DNI:", ticket.DocNumber);
			if (IsFactura && !string.IsNullOrEmpty(ticket.ClientIvaName)) AddFieldDiv(builder, 162, "COND. IVA:", ticket.ClientIvaName);
			builder.CloseElement();

			builder.AddMarkupContent(165, Separator);

			// Productos
			builder.OpenElement(170, "table");
			builder.AddAttribute(171, "class", "ticket-table");
			builder.AddMarkupContent(172, "<thead><tr><th class=\"col-cant\">CANT</th><th class=\"col-desc\">DESCRIPCIÓN</th><th class=\"col-price\">P.UNIT</th><th class=\"col-subt\">TOTAL</th></tr></thead>");
			builder.OpenElement(173, "tbody");
			// Every product row reuses the same sequence numbers, which is how Blazor expects
			// repeated content inside a loop to be numbered.
			foreach (var prod in ticket.SaleProducts)
			{
				builder.OpenElement(174, "tr");
				AddTextCell(builder, 175, "col-cant", prod.Quantity.ToString("0.##"));

				builder.OpenElement(178, "td");
				builder.AddAttribute(179, "class", "col-desc");
				builder.AddContent(180, prod.Description);
				// A named promotion takes precedence over a percentage discount in the line note.
				// A surcharge note is added independently of either.
				if (prod.IsPromo && !string.IsNullOrWhiteSpace(prod.PromotionName))
				{
					AddTextDiv(builder, 181, "item-desc-pct", $"Promo: {prod.PromotionName} " + (prod.PromoDiscountAmount > 0 ? $"(-${prod.PromoDiscountAmount:N2})" : ""));
				}
				else if (prod.DiscountPercent > 0)
				{
					AddTextDiv(builder, 184, "item-desc-pct", $"Desc: {prod.DiscountPercent.ToString("0.##")}%");
				}
				if (prod.SurchargePercent > 0)
				{
					AddTextDiv(builder, 187, "item-desc-pct", $"Rec: {prod.SurchargePercent.ToString("0.##")}%");
				}
				builder.CloseElement();

				AddTextCell(builder, 190, "col-price", "$" + prod.Price.ToString("N2"));
				// The line total is taken as stored on the product, not recomputed from quantity,
				// price and adjustments.
				AddTextCell(builder, 193, "col-subt", "$" + prod.TotalLine.ToString("N2"));
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.AddMarkupContent(200, Separator);

			// Totales
			builder.OpenElement(210, "div");
			builder.AddAttribute(211, "class", "ticket-totals");
			AddTotalsRow(builder, 212, "totals-row", "SUBTOTAL:", "$" + Subtotal.ToString("N2"));
			if (PromoSummaries.Count > 0)
			{
				foreach (var promo in PromoSummaries)
				{
					// One savings row is rendered per promotion group summarised during loading.
					AddTotalsRow(builder, 220, "totals-row discount", $"AHORRO {promo.PromotionName.ToUpper()}:", "-$" + promo.TotalDiscount.ToString("N2"));
				}
			}
			if (GeneralDiscount > 0)
			{
				// The percentage in the label comes from the ticket-level Discount. When that is 0
				// the parentheses are left empty while the amount is still shown.
				AddTotalsRow(builder, 230, "totals-row discount", $"DESCUENTO GENERAL ({(ticket.Discount > 0 ? ticket.Discount.ToString("0.##") + "%" : "")}):", "-$" + GeneralDiscount.ToString("N2"));
			}
			if (TotalSurcharge > 0)
			{
				AddTotalsRow(builder, 240, "totals-row surcharge", $"RECARGO GENERAL ({(ticket.Surcharge > 0 ? ticket.Surcharge.ToString("0.##") + "%" : "")}):", "+$" + TotalSurcharge.ToString("N2"));
			}
			// The final total is the ticket's own Total. It is not derived from the subtotal and
			// adjustment rows above it.
			AddTotalsRow(builder, 250, "totals-row total-final", "TOTAL:", "$" + ticket.Total.ToString("N2"));
			builder.CloseElement();

			if (ticket.Payments != null && ticket.Payments.Any())
			{
				builder.AddMarkupContent(260, Separator);
				builder.OpenElement(261, "div");
				builder.AddAttribute(262, "class", "ticket-payments");
				builder.AddMarkupContent(263, "<div class=\"payment-title\">FORMAS DE PAGO:</div>");
				foreach (var pay in ticket.Payments)
				{
					AddTotalsRow(builder, 264, "payment-row", pay.PaymentType + ":", "$" + pay.Amount.ToString("N2"));
				}
				builder.CloseElement();
			}

			// CAE
			if (!string.IsNullOrEmpty(ticket.CAE))
			{
				builder.AddMarkupContent(280, Separator);
				builder.OpenElement(281, "div");
				builder.AddAttribute(282, "class", "ticket-cae-section");
				builder.AddMarkupContent(283, "<div class=\"cae-header font-weight-bold\">Comprobante Autorizado</div>");
				AddFieldDiv(builder, 284, "CAE Nº:", ticket.CAE);
				if (!string.IsNullOrEmpty(ticket.ExpirationDate))
				{
					AddFieldDiv(builder, 287, "Vto. CAE:", ticket.ExpirationDate);
				}
				if (!string.IsNullOrEmpty(_qrCodeBase64))
				{
					builder.OpenElement(290, "div");
					builder.AddAttribute(291, "class", "ticket-qr-container");
					builder.OpenElement(292, "img");
					builder.AddAttribute(293, "src", _qrCodeBase64);
					builder.AddAttribute(294, "alt", "Código QR AFIP");
					builder.AddAttribute(295, "class", "ticket-qr-img");
					builder.CloseElement();
					builder.CloseElement();
				}
				builder.CloseElement();
			}

			builder.AddMarkupContent(300, Separator);

			// Footer
			builder.OpenElement(301, "div");
			builder.AddAttribute(302, "class", "ticket-footer");
			if (esNoFiscal)
			{
				builder.AddMarkupContent(303, "<div style=\"font-weight: bold; text-align: center;\">COMPROBANTE NO FISCAL</div>");
				builder.AddMarkupContent(304, "<div style=\"font-weight: bold; text-align: center;\">DOCUMENTO NO VALIDO COMO FACTURA</div>");
				builder.AddMarkupContent(305, Separator);
			}
			builder.AddMarkupContent(306, "<div class=\"thank-you\">¡GRACIAS POR SU COMPRA!</div>");
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Uses seq, seq+1 and seq+2, so callers space their sequence numbers by at least 3. The
		/// class attribute is skipped when cssClass is null.
		/// </summary>
		private static void AddTextDiv(RenderTreeBuilder builder, int seq, string? cssClass, string? text)
		{
			builder.OpenElement(seq, "div");
			if (cssClass != null) builder.AddAttribute(seq + 1, "class", cssClass);
			builder.AddContent(seq + 2, text);
			builder.CloseElement();
		}

		private static void AddTextCell(RenderTreeBuilder builder, int seq, string cssClass, string? text)
		{
			builder.OpenElement(seq, "td");
			builder.AddAttribute(seq + 1, "class", cssClass);
			builder.AddContent(seq + 2, text);
			builder.CloseElement();
		}

		/// <summary>
		/// The label is inserted as raw markup inside &lt;strong&gt;, while the value is added as
		/// encoded text. Labels therefore need to be trusted constants, as in every call in this
		/// class.
		/// </summary>
		private static void AddFieldDiv(RenderTreeBuilder builder, int seq, string label, string? value)
		{
			builder.OpenElement(seq, "div");
			builder.AddMarkupContent(seq + 1, $"<strong>{label}</strong> ");
			builder.AddContent(seq + 2, value);
			builder.CloseElement();
		}

		/// <summary>
		/// Uses six consecutive sequence numbers from seq up to seq+5. Callers space their rows
		/// accordingly, for example 212 and then 220.
		/// </summary>
		private static void AddTotalsRow(RenderTreeBuilder builder, int seq, string cssClass, string label, string amount)
		{
			builder.OpenElement(seq, "div");
			builder.AddAttribute(seq + 1, "class", cssClass);
			builder.OpenElement(seq + 2, "span");
			builder.AddContent(seq + 3, label);
			builder.CloseElement();
			builder.OpenElement(seq + 4, "span");
			builder.AddContent(seq + 5, amount);
			builder.CloseElement();
			builder.CloseElement();
		}
	}
}
