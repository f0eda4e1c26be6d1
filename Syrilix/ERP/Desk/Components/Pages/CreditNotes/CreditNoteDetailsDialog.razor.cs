/*
 * Shows one credit note in a MudBlazor dialog and lets the user either print it on the ticket
 * printer or open it as a PDF. Both actions first fetch data from the report service by the note's
 * id. They share one busy flag, so only one of them can run at a time. Progress and results are
 * shown as snackbar messages. The PDF is first saved to the app cache and opened with the native
 * launcher; if that fails, it is downloaded through a JavaScript function.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Desk.Services.Pos;
using Syrilix.ERP.Desk.Services.TicketPrinter;
using Syrilix.ERP.Models.CreditNote;
using Syrilix.Shared.Messages;
using Syrilix.Shared.Models.Admin;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.CreditNotes;

public partial class CreditNoteDetailsDialog : ComponentBase {

	private const string TicketPrinterIcon = "<path d=\"M0,0h24v24H0V0z\" fill=\"none\"/><g><path d=\"M19.5,3.5L18,2l-1.5,1.5L15,2l-1.5,1.5L12,2l-1.5,1.5L9,2L7.5,3.5L6,2v14H3v3c0,1.66,1.34,3,3,3h12c1.66,0,3-1.34,3-3V2 L19.5,3.5z M19,19c0,0.55-0.45,1-1,1s-1-0.45-1-1v-3H8V5h11V19z\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"7\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"7\"/><rect height=\"2\" width=\"6\" x=\"9\" y=\"10\"/><rect height=\"2\" width=\"2\" x=\"16\" y=\"10\"/></g>";

	private const string PdfIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z\"/>";

	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public GetCreditNoteResponse CreditNote { get; set; } = null!;

	[Inject]
	private IReportService ReportService { get; set; } = null!;

	[Inject]
	private ITicketPrinterService TicketPrinterService { get; set; } = null!;

	[Inject]
	private PosConfigurationService PosConfigurationService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private IJSRuntime JS { get; set; } = null!;

	/// <summary>
	/// Copy of the parameter, refreshed on every parameter set; both actions stop early when it is
	/// null.
	/// </summary>
	private GetCreditNoteResponse? _creditNote;
	/// <summary>
	/// Shared busy flag for printing and PDF. A second click while one action runs is silently
	/// ignored, and each action clears the flag in its finally block.
	/// </summary>
	private bool _isProcessingPrint = false;

	protected override void OnParametersSet() {
		_creditNote = CreditNote;
	}

	private void Close() {
		MudDialog.Close();
	}

	/// <summary>
	/// Any document type code other than the three listed gets the default colour, and the label
	/// method below gives it the "unknown" label.
	/// </summary>
	private Color GetDocumentTypeColor(string documentType) => documentType switch {
		"FE" => Color.Success,
		"Ticket" => Color.Info,
		"Budget" => Color.Warning,
		_ => Color.Default
	};

	private string GetDocumentTypeLabel(string documentType) => documentType switch {
		"FE" => "Factura Electrónica",
		"Ticket" => "Ticket",
		"Budget" => "Presupuesto",
		_ => "Desconocido"
	};

	private async Task PrintCreditNoteInTicketPrinterAsync() {
		if (_creditNote == null || _isProcessingPrint) {
			return;
		}

		try {
			_isProcessingPrint = true;
			Snackbar.Add("Obteniendo datos de la nota de crédito para impresión...", Severity.Info);

			var printData = await ReportService.GetCreditNotePrintDataAsync(_creditNote.CreditNoteId);
			if (printData == null) {
				Snackbar.Add("Error al obtener datos para impresión de la nota de crédito.", Severity.Error);
				return;
			}

			// Obtener la POS configurada
			var posItem = PosConfigurationService.CurrentPos ?? new PointOfSaleItem { UseTicketPrinter = true };

			// Usar el flujo centralizado de impresión
			var success = await TicketPrinterService.ImprimirTicketAsync(
				printData.Ticket,
				posItem,
				printData.Company,
				printData.Logo
			);

			// A false result is shown as a warning about the printer connection. Exceptions from
			// fetching or printing go to the catch below instead.
			if (success) {
				Snackbar.Add("Comprobante enviado a la ticketera correctamente.", Severity.Success);
			} else {
				Snackbar.Add("No se pudo imprimir. Verifique la conexión con la ticketera en su puesto de venta.", Severity.Warning);
			}
		} catch (Exception ex) {
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "imprimir en ticketera", ex.Message);
		} finally {
			_isProcessingPrint = false;
		}
	}

	private async Task ViewCreditNotePdfAsync() {
		if (_creditNote == null || _isProcessingPrint) {
			return;
		}

		try {
			_isProcessingPrint = true;
			Snackbar.Add("Generando PDF de la nota de crédito...", Severity.Info);

			var pdfStream = await ReportService.GenerateCreditNotePdfAsync(_creditNote.CreditNoteId);
			if (pdfStream == null) {
				Snackbar.Add(Err.Ui.PdfGenerationFailed, Severity.Error);
				return;
			}

			// For example, CreditNoteId 42 gives NotaCredito_42.pdf. File.Create overwrites an
			// earlier cached file of the same note.
			var fileName = $"NotaCredito_{_creditNote.CreditNoteId}.pdf";

			// Intentar abrir en MAUI native
			try {
				// Crear archivo temporal en cache
				var cacheDir = FileSystem.CacheDirectory;
				var tempFilePath = Path.Combine(cacheDir, fileName);

				// Guardar el archivo temporal
				using (var localStream = File.Create(tempFilePath)) {
					// After copying, the stream is positioned at its end, which is why the
					// fallback rewinds it.
					await pdfStream.CopyToAsync(localStream);
				}

				// Usar Launcher.OpenAsync (MAUI native)
				await Launcher.Default.OpenAsync(new OpenFileRequest {
					File = new ReadOnlyFile(tempFilePath)
				});

				Snackbar.Add(Err.Ui.PdfOpened, Severity.Success);
			}
			// Fallback a descarga vía JS si MAUI no está disponible (caso web)
			catch {
				// Any failure in the native path ends up here, including one after a partial copy.
				// Rewinding a seekable stream makes the download send the whole PDF; a
				// non-seekable stream sends only the bytes not yet read.
				if (pdfStream.CanSeek) {
					pdfStream.Position = 0;
				}
				using var streamRef = new DotNetStreamReference(pdfStream);
				// Needs a page-level JavaScript function with this name that accepts a file name
				// and a stream reference.
				await JS.InvokeVoidAsync("downloadFileFromStream", fileName, streamRef);
				Snackbar.Add(Err.Ui.PdfDownloaded, Severity.Success);
			}
		} catch (Exception ex) {
			Snackbar.Add(Err.Ui.ActionError, Severity.Error, "abrir PDF", ex.Message);
		} finally {
			// Also runs after the early returns and after a failed fallback, so the buttons are
			// usable again.
			_isProcessingPrint = false;
		}
	}
}
