/*
 * Loads a client's pending invoices into editable rows, each with an amount to apply. It registers
 * one payment whose total is the sum of those amounts and whose imputations are the rows with a
 * positive amount. On success it closes with true. A failed load leaves the list empty.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Admin.Finance;

namespace Syrilix.ERP.Desk.Components.Pages.Finance;

/// <summary>
/// Diálogo para registrar un cobro de cliente imputado a sus facturas pendientes.
/// </summary>
public partial class CustomerPaymentDialog : ComponentBase
{
	[CascadingParameter]
	private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter]
	public Guid ClientId { get; set; }

	[Inject]
	private Syrilix.ERP.Client.Services.Finance.ICustomerAccountService CustomerAccountService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	private List<InvoiceRow> _invoices = [];
	private PaymentMethodCode _paymentMethod = PaymentMethodCode.Cash;
	private bool _isLoading;
	private bool _isSaving;

	/// <summary>
	/// Recomputed on every read from the rows' current amounts.
	/// </summary>
	private decimal TotalAmount => _invoices.Sum(x => x.Amount);

	private sealed class InvoiceRow
	{
		public GetPendingInvoicesResponse Invoice { get; init; } = null!;
		public decimal Amount { get; set; }
	}

	protected override async Task OnInitializedAsync()
	{
		_isLoading = true;
		var result = await CustomerAccountService.GetPendingInvoicesAsync(ClientId);
		if (result.Status && result.Data is not null)
		{
			// Each row starts at the amount's default of 0, so nothing is applied until the user
			// enters amounts.
			_invoices = [.. result.Data.Select(x => new InvoiceRow { Invoice = x })];
		}
		else
		{
			Snackbar.Add(result.Error?.ErrorMessage ?? "No se pudieron obtener las facturas pendientes.", Severity.Error);
		}
		_isLoading = false;
	}

	private async Task SaveAsync()
	{
		_isSaving = true;
		var request = new RegisterCustomerPaymentRequest
		{
			ClientId = ClientId,
			PaymentMethod = _paymentMethod,
			TotalAmount = TotalAmount,
			Imputations = [.. _invoices.Where(x => x.Amount > 0).Select(x => new InvoiceImputationDto { SaleId = x.Invoice.SaleId, AllocatedAmount = x.Amount })]
		};

		var result = await CustomerAccountService.RegisterPaymentAsync(request);
		_isSaving = false;
		if (result.Status)
		{
			Snackbar.Add("Cobro registrado correctamente.", Severity.Success);
			// true tells the caller that a payment was recorded.
			MudDialog.Close(DialogResult.Ok(true));
		}
		else
		{
			Snackbar.Add(result.Error?.ErrorMessage ?? "No se pudo registrar el cobro.", Severity.Error);
		}
	}

	private void Cancel() => MudDialog.Cancel();
}
