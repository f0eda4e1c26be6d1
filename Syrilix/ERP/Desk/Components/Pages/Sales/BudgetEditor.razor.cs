/*
 * Budget editor page. When BudgetId is present it loads the budget's client and item lines through
 * ISaleService; otherwise it starts empty. Products are added one at a time from IProductService,
 * each as a line with quantity 1 and the next sequence number. SaveAsync validates, requires at
 * least one line, and builds a SaveSaleRequest with Source Presupuesto and totals summed from the
 * lines. It saves through IBudgetService and returns to /budgets on success.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models;
using Syrilix.ERP.Models.Shared;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Sales;

/// <summary>
/// Alta y edición de un presupuesto (/budgets/new, /budgets/edit/{id}): cliente, artículos y totales;
/// se guarda con IBudgetService y vuelve al listado de presupuestos.
/// </summary>
public partial class BudgetEditor : ComponentBase
{
	/// <summary>
	/// Null means a new budget; when set, OnParametersSetAsync loads that budget.
	/// </summary>
	[Parameter] public Guid? BudgetId { get; set; }

	[Inject] private IBudgetService BudgetService { get; set; } = default!;
	[Inject] private ISaleService SaleService { get; set; } = default!;
	[Inject] private IProductService ProductService { get; set; } = default!;
	[Inject] private ISnackbar Snackbar { get; set; } = default!;
	[Inject] private NavigationManager NavigationManager { get; set; } = default!;

	private MudForm _form = default!;
	private Guid? _clientId;
	/// <summary>
	/// Holds the budget lines; after a load it is the list returned by the service, and
	/// AddProductAsync appends to that same list.
	/// </summary>
	private List<ProductModel> _items = [];
	private bool _isSaving;

	/// <summary>
	/// Runs on every parameter set, so a changed BudgetId reloads the client and replaces all
	/// lines. A load failure keeps the previous state and shows an error.
	/// </summary>
	protected override async Task OnParametersSetAsync()
	{
		if (BudgetId is not { } id)
		{
			return;
		}

		var response = await SaleService.GetBudgetAsync(id);
		if (response is { Status: true, Data: not null })
		{
			_clientId = response.Data.ClientId;
			_items = response.Data.SaleProducts ?? [];
		}
		else
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar el presupuesto.", Severity.Error);
		}
	}

	private async Task AddProductAsync(Guid? productId)
	{
		// A cleared product picker passes null, which adds nothing.
		if (productId is not { } id)
		{
			return;
		}

		var response = await ProductService.GetProductAsync(id);
		// A failed lookup shows the service's message, or a fallback, and leaves the list
		// unchanged.
		if (response is not { Status: true, Data: not null })
		{
			Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo cargar el producto.", Severity.Error);
			return;
		}

		var product = response.Data;
		// New lines start at quantity 1 at the product's price and IVA rate; missing size, color
		// or unit become empty strings.
		_items.Add(new ProductModel
		{
			ProductId = product.ProductId,
			ProductCode = product.ProductCode,
			Description = product.Name,
			Size = product.Size ?? string.Empty,
			Color = product.Color ?? string.Empty,
			Barcode = product.Barcode,
			Seq = _items.Count + 1,
			Quantity = 1,
			Price = product.Price,
			TaxRate = product.Iva,
			UnitAbbreviation = product.UnitAbbreviation ?? string.Empty
		});
	}

	private async Task SaveAsync()
	{
		// Prevents a second submit while a save is in progress.
		if (_isSaving) return;
		await _form.ValidateAsync();
		// Both guards return before _isSaving is set, so the page stays editable.
		if (!_form.IsValid)
		{
			return;
		}
		if (_items.Count == 0)
		{
			Snackbar.Add("Agregue al menos un producto al presupuesto.", Severity.Warning);
			return;
		}

		_isSaving = true;
		try
		{
			// Guid.Empty as Id marks a new budget. NetAmount and Total are summed from the lines,
			// so lines with TotalLine 100 and 50 give a Total of 150.
			var request = new SaveSaleRequest
			{
				Id = BudgetId ?? Guid.Empty,
				InvoiceDt = DateTime.Now,
				ClientId = _clientId!.Value,
				Source = SourceCode.Presupuesto,
				SaleProducts = _items,
				NetAmount = _items.Sum(x => x.NetAmount),
				Total = _items.Sum(x => x.TotalLine)
			};

			var response = await BudgetService.SaveBudgetAsync(request);
			if (response.Status)
			{
				Snackbar.Add("Presupuesto guardado correctamente.", Severity.Success);
				// The editor is left only after a successful save; errors and exceptions keep the
				// user on the page.
				NavigationManager.NavigateTo("/budgets");
			}
			else
			{
				Snackbar.Add(response.Error?.ErrorMessage ?? "No se pudo guardar el presupuesto.", Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			_isSaving = false;
		}
	}

	private void Cancel() => NavigationManager.NavigateTo("/budgets");
}
