/*
 * Opens a document picker as soon as the dialog first renders, preselecting the invoice or ticket
 * passed in. It keeps the picked document and products, then sends them with the typed reason to
 * the credit note service. On success it closes with the returned data. If the picker is
 * cancelled, nothing is selected and saving does nothing.
 */
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.CreditNote;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.CreditNotes;

/// <summary>
/// Diálogo para emitir una nota de crédito: selecciona el comprobante (factura o ticket) y los productos a devolver,
/// pide el motivo y la guarda.
/// </summary>
public partial class CreateCreditNoteDialog : ComponentBase
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	/// <summary>Factura a acreditar (la selección de comprobante abre directamente sus artículos).</summary>
	[Parameter]
	public Guid? InitialSaleId { get; set; }

	/// <summary>Ticket a anular o devolver.</summary>
	[Parameter]
	public Guid? InitialTicketId { get; set; }

	[Inject]
	private ICreditNoteService CreditNoteService { get; set; } = null!;

	[Inject]
	private IDialogService DialogService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private SelectInvoiceForCreditNoteDialog.InvoiceSelectionResult? _selection;
	private string? _reason;
	private bool _isSaving;

	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		// Opening the picker here, after the first render, means the dialog instance is already
		// available.
		if (firstRender)
		{
			await SelectDocumentAsync();
		}
	}

	private async Task SelectDocumentAsync()
	{
		var parameters = new DialogParameters
		{
			["PreselectedInvoiceId"] = InitialSaleId,
			["PreselectedTicketId"] = InitialTicketId,
			["InitialDocType"] = InitialTicketId.HasValue ? 1 : 0
		};
		var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true, CloseOnEscapeKey = true };
		var dialog = await DialogService.ShowAsync<SelectInvoiceForCreditNoteDialog>("Seleccionar comprobante", parameters, options);
		var result = await dialog.Result;

		// A cancelled picker, or a result of any other type, leaves the previous selection
		// untouched.
		if (result is { Canceled: false, Data: SelectInvoiceForCreditNoteDialog.InvoiceSelectionResult selection })
		{
			_selection = selection;
			StateHasChanged();
		}
	}

	private async Task SaveAsync()
	{
		// Without a picked document there is nothing to send.
		if (_selection == null)
		{
			return;
		}

		_isSaving = true;
		var request = new SaveCreditNoteRequest
		{
			SaleId = _selection.SaleId,
			TicketId = _selection.TicketId,
			ClientId = _selection.ClientId,
			Reason = _reason,
			CreditNoteProducts = _selection.SelectedProducts
		};

		var response = await CreditNoteService.SaveCreditNoteAsync(request);
		// The flag is cleared before the status is checked, so the form becomes usable again after
		// a failure.
		_isSaving = false;

		if (response.Status)
		{
			Snackbar.Add("Nota de crédito emitida correctamente.", Severity.Success);
			// The created credit note's data is handed back to whoever opened the dialog.
			MudDialog.Close(DialogResult.Ok(response.Data));
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo emitir la nota de crédito.", Severity.Error);
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
