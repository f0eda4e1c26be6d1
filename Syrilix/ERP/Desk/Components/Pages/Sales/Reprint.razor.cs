/*
 * Backs a page that lists sales documents in a server-paged MudBlazor grid, filtered by document
 * type, client, number, fiscal status and date range, and runs actions on a chosen row.
 * ServerReload builds a search request from the filter fields and the grid state. Filter changes,
 * successful dialogs and successful authorization retries call ReloadServerData, which re-enters
 * ServerReload. Reprinting picks a path from the row's source code: tickets and electronic
 * invoices go to the ticket printer, with invoices falling back to a PDF, and quotes always open
 * as a PDF. The search and the authorization retry share the _isLoading flag.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Syrilix.Authorization.Contracts;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Components.Pages.CreditNotes;
using Syrilix.ERP.Desk.Extensions;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Sale;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;
using Syrilix.Shared.Utils.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

public partial class Reprint : ComponentBase
{
	protected MudDataGrid<SaleSummaryDto>? _grid;
	protected bool _isLoading;
	/// <summary>
	/// Defaults to the month ending today; OnClearFiltersAsync rebuilds the same range, so change
	/// both together.
	/// </summary>
	protected DateRange _dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
	protected int? _docType;
	protected string? _clientName;
	protected string? _docNumber;
	protected string? _fiscalStatus;
	/// <summary>
	/// Set together with _detailsOpen by OpenDetails to drive the detail drawer.
	/// </summary>
	protected SaleSummaryDto? _selectedSale;
	protected bool _detailsOpen;

	[Inject]
	protected ISaleService SaleService { get; set; } = default!;

	[Inject]
	protected IReportService ReportService { get; set; } = default!;

	[Inject]
	protected ITicketPrinterService TicketPrinterService { get; set; } = default!;

	[Inject]
	protected PosConfigurationService PosConfigurationService { get; set; } = default!;

	[Inject]
	protected IPermissionService PermissionService { get; set; } = default!;

	[Inject]
	protected ISnackbar Snackbar { get; set; } = default!;

	[Inject]
	protected IDialogService DialogService { get; set; } = default!;

	[Inject]
	protected IJSRuntime JSRuntime { get; set; } = default!;

	[Inject]
	protected NavigationManager NavigationManager { get; set; } = default!;

	protected override async Task OnInitializedAsync()
	{
		// Permissions are loaded once, when the page initializes.
		await PermissionService.LoadPermissionsAsync();
	}

	/// <summary>
	/// Called by the grid on every page, sort or filter change, and by each ReloadServerData call;
	/// every failure path returns an empty page instead of throwing.
	/// </summary>
	protected async Task<GridData<SaleSummaryDto>> ServerReload(GridState<SaleSummaryDto> state, CancellationToken ct)
	{
		// A range with either end unset returns an empty page without calling the service.
		if (_dateRange.Start == null || _dateRange.End == null)
		{
			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
		}

		_isLoading = true;
		try
		{
			// Start and End are local calendar dates; each is converted by its extension helper
			// before it is sent.
			var request = new SearchSalesReport
			{
				DocType = _docType,
				ClientName = _clientName,
				DocNumber = _docNumber,
				DateFrom = _dateRange.Start.Value.ToLocalUtcStart(),
				DateTo = _dateRange.End.Value.ToLocalUtcEndInclusive(),
				FiscalStatus = _fiscalStatus
			};

			// Copies paging and sorting from the grid state into the request, with "InvoiceDt
			// desc" passed as the default sort.
			request.MapState(state, "InvoiceDt desc");

			var response = await SaleService.SearchSalesAsync(request, ct);
			// Rows are built only from a successful response that carries data; otherwise the
			// server's message, if any, is shown as a warning and the page is empty.
			if (response != null && response.Status && response.Data != null)
			{
				return response.ToGridData();
			}
			else
			{
				if (!string.IsNullOrEmpty(response.Message))
				{
					Snackbar.Add(response.Message, Severity.Warning);
				}
				return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
			}
		}
		catch (Exception ex)
		{
			// Any exception during the search ends in an error snackbar and an empty page.
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			return new GridData<SaleSummaryDto> { TotalItems = 0, Items = Array.Empty<SaleSummaryDto>() };
		}
		finally
		{
			// Clears the flag on the success, warning and exception paths alike.
			_isLoading = false;
		}
	}

	/// <summary>Un clic en la fila abre el detalle del comprobante (SaleDetailsDrawer).</summary>
	protected void OpenDetails(SaleSummaryDto comprobante)
	{
		_selectedSale = comprobante;
		_detailsOpen = true;
	}

	protected async Task OnFilterChanged()
	{
		// Needs the grid reference to be assigned; the reload re-runs ServerReload with the
		// current filter fields.
		await _grid!.ReloadServerData();
	}

	protected async Task OnClearFiltersAsync()
	{
		_docType = null;
		_clientName = null;
		_docNumber = null;
		_fiscalStatus = null;
		_dateRange = new DateRange(DateTime.Today.AddMonths(-1), DateTime.Today);
		await _grid!.ReloadServerData();
	}

	protected async Task ReprintComprobante(SaleSummaryDto comprobante)
	{
		try
		{
			// Source is cast straight to the enum; a value that matches none of the three branches
			// below does nothing and shows no message.
			var sourceCode = (SourceCode)comprobante.Source;
			// With no configured point of sale, a default with UseTicketPrinter set to true is
			// used, so printing is still attempted.
			var currentPos = PosConfigurationService.CurrentPos ?? new PointOfSaleItem { UseTicketPrinter = true };

			if (sourceCode == SourceCode.Ticket)
			{
				var printData = await ReportService.GetTicketPrintDataAsync(comprobante.InvoiceId);
				if (printData?.Ticket == null)
				{
					Snackbar.Add("No se pudieron obtener los datos del ticket para imprimir.", Severity.Error);
					return;
				}

				var printed = await TicketPrinterService.ImprimirTicketAsync(printData.Ticket, currentPos, printData.Company, printData.Logo);
				// A failed ticket print only warns; unlike invoices, there is no PDF fallback.
				if (!printed)
				{
					Snackbar.Add("Error al imprimir el ticket. Verifique la conexión con la ticketera.", Severity.Warning);
				}
				else
				{
					Snackbar.Add("Reimpresión finalizada.", Severity.Success);
				}
			}
			else if (sourceCode == SourceCode.FacturaElectronica)
			{
				var printData = await ReportService.GetSalePrintDataAsync(comprobante.InvoiceId);
				if (printData?.Ticket == null)
				{
					Snackbar.Add("No se pudieron obtener los datos de la factura para imprimir.", Severity.Error);
					return;
				}

				var printed = await TicketPrinterService.ImprimirTicketAsync(printData.Ticket, currentPos, printData.Company, printData.Logo);
				// For invoices, a failed printer run falls through to opening the invoice PDF.
				if (!printed)
				{
					Snackbar.Add("No se pudo imprimir en ticketera. Abriendo PDF de la factura...", Severity.Info);
					await ViewInvoicePdfAsync(comprobante.InvoiceId);
				}
				else
				{
					Snackbar.Add("Reimpresión de factura finalizada.", Severity.Success);
				}
			}
			else if (sourceCode == SourceCode.Presupuesto)
			{
				// Quotes are opened as PDF
				await ViewInvoicePdfAsync(comprobante.InvoiceId);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "imprimir", ex.Message);
		}
	}

	/// <summary>
	/// GetSourceColor and GetSourceLabel map the same three source codes; anything else gets
	/// Default and "Desconocido".
	/// </summary>
	protected static Color GetSourceColor(int source) => source switch
	{
		(int)SourceCode.FacturaElectronica => Color.Success,
		(int)SourceCode.Ticket => Color.Info,
		(int)SourceCode.Presupuesto => Color.Warning,
		_ => Color.Default
	};

	protected static string GetSourceLabel(int source) => source switch
	{
		(int)SourceCode.FacturaElectronica => "Factura",
		(int)SourceCode.Ticket => "Ticket",
		(int)SourceCode.Presupuesto => "Presupuesto",
		_ => "Desconocido"
	};

	protected void ConvertTicketToInvoice(SaleSummaryDto comprobante)
	{
		// Passes the row's InvoiceId as the ticketId query value on the /pos route.
		NavigationManager.NavigateTo($"/pos?ticketId={comprobante.InvoiceId}");
	}

	protected async Task ViewGeneratedInvoice(Guid saleId)
	{
		await PreviewInvoiceAsync(saleId);
	}

	protected async Task PreviewTicketAsync(Guid ticketId)
	{
		var parameters = new DialogParameters();
		parameters.Add("TicketId", ticketId);

		var options = new DialogOptions
		{
			CloseButton = false,
			MaxWidth = MaxWidth.Small,
			FullWidth = true
		};

		// Both preview methods open the same dialog type and differ only in the title and the
		// parameter name, TicketId or SaleId.
		await DialogService.ShowAsync<Components.Shared.Dialogs.TicketPreviewDialog>("Vista Previa de Ticket", parameters, options);
	}

	protected async Task PreviewInvoiceAsync(Guid saleId)
	{
		var parameters = new DialogParameters();
		parameters.Add("SaleId", saleId);

		var options = new DialogOptions
		{
			CloseButton = false,
			MaxWidth = MaxWidth.Small,
			FullWidth = true
		};

		await DialogService.ShowAsync<Components.Shared.Dialogs.TicketPreviewDialog>("Vista Previa de Factura", parameters, options);
	}

	protected async Task ViewInvoicePdfAsync(Guid invoiceId)
	{
		try
		{
			var pdfStream = await ReportService.GenerateInvoicePdfAsync(invoiceId);
			if (pdfStream == null)
			{
				Snackbar.Add(Err.Ui.InvoicePdfGenerationFailed, Severity.Error);
				return;
			}

			// The name depends only on the invoice id, so opening the same invoice again
			// overwrites the cached file.
			string fileName = $"Factura_{invoiceId}.pdf";

			try
			{
				// Save to the local cache and open with the default viewer
				var tempPath = FileSystem.CacheDirectory;
				var fullPath = Path.Combine(tempPath, fileName);

				// The using block closes the file before the launcher opens it.
				using (var localStream = File.Create(fullPath))
				{
					await pdfStream.CopyToAsync(localStream);
				}

				await Launcher.Default.OpenAsync(new OpenFileRequest
				{
					File = new ReadOnlyFile(fullPath)
				});

				Snackbar.Add(Err.Ui.PdfOpened, Severity.Success);
			}
			catch
			{
				// Fallback: download through the browser
				if (pdfStream.CanSeek)
				{
					// The copy to the cache file may have moved the stream to its end; rewinding
					// lets the whole PDF be sent, while a non-seekable stream is passed on as it
					// is.
					pdfStream.Position = 0;
				}
				// With leaveOpen set to false, the reference disposes the stream when the transfer
				// is done.
				using var streamRef = new DotNetStreamReference(stream: pdfStream, leaveOpen: false);
				// Relies on a page script function named downloadFileFromStream taking the file
				// name and the stream.
				await JSRuntime.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
				Snackbar.Add(Err.Ui.PdfDownloaded, Severity.Success);
			}
		}
		catch (Exception ex)
		{
			// Covers failures of PDF generation and of the download fallback.
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "generar PDF", ex.Message);
		}
	}

	protected async Task RetryFiscalAuthorizationAsync(SaleSummaryDto item)
	{
		// Rows without a SaleId are ignored without any message.
		if (!item.SaleId.HasValue) return;

		_isLoading = true;
		try
		{
			var response = await SaleService.AuthorizePendingSaleAsync(item.SaleId.Value);
			if (response.Status)
			{
				Snackbar.Add("Comprobante autorizado/conciliado impositivamente con éxito.", Severity.Success);
				// The grid reload runs while _isLoading is still set; the finally block clears it
				// afterwards.
				await _grid!.ReloadServerData();
			}
			else
			{
				// Prefers the server's error text and falls back to a fixed message when none is
				// given.
				var messageText = response.Error?.ErrorMessage ?? "Fallo de comunicación con el servidor fiscal.";
				Snackbar.Add("Fallo de autorización: " + messageText, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "intentar autorizar", ex.Message);
		}
		finally
		{
			_isLoading = false;
		}
	}

	protected async Task CreateCreditNoteForInvoice(SaleSummaryDto comprobante)
	{
		// Only an exact "Total" status blocks a new note; "Partial", null or any other value opens
		// the dialog.
		if (comprobante.CreditNoteStatus == "Total")
		{
			Snackbar.Add("La factura seleccionada ya posee una Nota de Crédito Total.", Severity.Warning);
			return;
		}

		var parameters = new DialogParameters();
		// SaleId is preferred when present; otherwise the InvoiceId is passed as the initial sale.
		var targetSaleId = comprobante.SaleId != null
			? comprobante.SaleId.Value
			: comprobante.InvoiceId;
		parameters.Add("InitialSaleId", targetSaleId);

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.False,
			FullWidth = true,
			CloseOnEscapeKey = true
		};

		var dialog = await DialogService.ShowAsync<CreateCreditNoteDialog>("Nueva Nota de Crédito", parameters, options);
		// Waits for the dialog to close; the grid reloads only when the dialog returns a result
		// that was not canceled.
		var result = await dialog.Result;

		if (result != null && !result.Canceled)
		{
			await _grid!.ReloadServerData();
		}
	}

	protected async Task AnnulTicket(SaleSummaryDto comprobante)
	{
		if (comprobante.CreditNoteStatus == "Total")
		{
			Snackbar.Add("El ticket seleccionado ya posee una Devolución Total.", Severity.Warning);
			return;
		}

		var ticketId = comprobante.InvoiceId;
		var parameters = new DialogParameters();
		// Uses the same credit note dialog as invoices but seeds it with InitialTicketId.
		parameters.Add("InitialTicketId", ticketId);

		var options = new DialogOptions
		{
			MaxWidth = MaxWidth.False,
			FullWidth = true,
			CloseOnEscapeKey = true
		};

		var dialog = await DialogService.ShowAsync<CreateCreditNoteDialog>("Anulación / Devolución de Ticket", parameters, options);
		var result = await dialog.Result;

		if (result != null && !result.Canceled)
		{
			await _grid!.ReloadServerData();
		}
	}

	/// <summary>
	/// Status strings are compared exactly and case-sensitively; null and unknown values get
	/// Default here and "Sin N/C" in the label.
	/// </summary>
	protected static Color GetCreditNoteStatusColor(string? status) => status switch
	{
		"Total" => Color.Error,
		"Partial" => Color.Warning,
		_ => Color.Default
	};

	protected static string GetCreditNoteStatusLabel(string? status) => status switch
	{
		"Total" => "N/C Total",
		"Partial" => "N/C Parcial",
		_ => "Sin N/C"
	};
}
