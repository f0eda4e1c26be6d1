/*
 * A Blazor dialog that creates or edits a purchase invoice together with its product lines. On
 * start it either loads an existing purchase through the purchase service into the save request or
 * begins a new one dated today. Product lines live in a separate working list. Picking a product
 * fetches its price and IVA, CalculateProductTotal works out that line's amounts, and
 * CalculateTotals rolls every line plus the manually typed tax fields up into Neto, IvaTotal and
 * Total. Save runs the form and extra checks, attaches the lines and recomputes totals before one
 * service call, then closes the dialog with Ok(true) on success.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Syrilix.ERP.Desk.Components.Shared;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Purchase;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.Shared.Models;
using Syrilix.Shared.Messages;

namespace Syrilix.ERP.Desk.Components.Pages.Purchases;

public partial class PurchaseFormDialog : ComponentBase
{
	private bool _isValid = true;
	private string[] _errors = [];
	/// <summary>
	/// The null! placeholder has to point at a real form by the time Save runs, because Save calls
	/// ValidateAsync and reads IsValid on it.
	/// </summary>
	private MudForm _form = null!;
	/// <summary>
	/// Set for the length of the save call and checked first in Save, so a second click while a
	/// save is in flight returns at once.
	/// </summary>
	private bool _isSaving;

	/// <summary>
	/// Defaults for a new purchase; LoadPurchase replaces this whole object when editing.
	/// </summary>
	private SavePurchaseRequest _purchase = new()
	{
		InvoiceDt = DateTime.Today,
		Type = "A",
		PurchaseProducts = []
	};

	/// <summary>
	/// The picker is nullable, so Save copies it into InvoiceDt and refuses to save while it is
	/// null.
	/// </summary>
	private DateTime? _invoiceDate = DateTime.Today;
	/// <summary>
	/// The lines the UI edits; it is attached to the request only in Save, and all totals are
	/// derived from this list.
	/// </summary>
	private List<PurchaseProductModel> _purchaseProducts = new();

	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;
	[Parameter] public Guid? PurchaseId { get; set; }

	[Inject] private IPurchaseService PurchaseService { get; set; } = null!;
	[Inject] private IProviderService ProviderService { get; set; } = null!;
	[Inject] private IProductService ProductService { get; set; } = null!;
	[Inject] private ISnackbar Snackbar { get; set; } = null!;

	protected override async Task OnInitializedAsync()
	{
		if (PurchaseId.HasValue)
		{
			await LoadPurchase();
		}
		else
		{
			// Inicializar fecha de hoy para nuevas compras
			_invoiceDate = DateTime.Today;
			_purchase.InvoiceDt = DateTime.Today;
		}
	}

	private async Task LoadPurchase()
	{
		try
		{
			// Only called when PurchaseId has a value, so the null-forgiving Value is reached only
			// with an id.
			var response = await PurchaseService.GetPurchaseAsync(PurchaseId!.Value);
			if (response.Status)
			{
				var purchase = response.Data;
				// Null amounts become 0 and a missing provider or warehouse becomes Guid.Empty;
				// Save then rejects an empty provider.
				_purchase = new SavePurchaseRequest
				{
					PurchaseId = purchase.PurchaseId,
					Type = purchase.Type,
					InvoiceNumber = purchase.InvoiceNumber,
					ProviderId = purchase.ProviderId ?? Guid.Empty,
					WarehouseId = purchase.WarehouseId ?? Guid.Empty,
					PointOfSale = purchase.PointOfSale,
					Neto = purchase.Neto ?? 0,
					Total = purchase.Total ?? 0,
					IvaTotal = purchase.IvaTotal ?? 0,
					Iva105 = purchase.Iva105 ?? 0,
					Iva210 = purchase.Iva210 ?? 0,
					Iva270 = purchase.Iva270 ?? 0,
					ImpNoGrabados = purchase.ImpNoGrabados ?? 0,
					PerceptionIB = purchase.PerceptionIB ?? 0,
					InternalTaxes = purchase.InternalTaxes ?? 0,
					InvoiceDt = purchase.InvoiceDt,
					PurchaseProducts = purchase.PurchaseProducts ?? []
				};

				// Set the date picker value from the loaded purchase
				_invoiceDate = purchase.InvoiceDt;
				// ToList gives the UI its own list, so adding or removing lines does not change
				// the loaded collection.
				_purchaseProducts = (purchase.PurchaseProducts ?? []).ToList();
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
				// A failed load closes the dialog as cancelled instead of showing an empty form.
				MudDialog.Cancel();
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
			MudDialog.Cancel();
		}
	}

	private void OnProviderChanged()
	{
		StateHasChanged();
	}

	private void AddProduct()
	{
		// Seq is the line's position, e.g. with two lines already present the new one gets Seq 2.
		var newProduct = new PurchaseProductModel
		{
			ProductId = Guid.Empty,
			Quantity = 1,
			CostPrice = 0,
			UnitPrice = 0,
			SubTotal = 0,
			Iva = 0,
			NetAmount = 0,
			Seq = _purchaseProducts.Count
		};

		_purchaseProducts.Add(newProduct);
		StateHasChanged();
	}

	private void RemoveProduct(PurchaseProductModel product)
	{
		_purchaseProducts.Remove(product);
		// Renumbers after removal so Seq stays 0..n-1, e.g. removing the middle of three lines
		// leaves 0 and 1.
		RecalculateSequences();
		CalculateTotals();
		StateHasChanged();
	}

	private async Task HandleProductSelected(PurchaseProductModel productModel, Guid? productId)
	{
		productModel.ProductId = productId ?? Guid.Empty;
		
		// Only a non-empty id triggers the product lookup; clearing the selection just stores
		// Guid.Empty.
		if (productId.HasValue && productId.Value != Guid.Empty)
		{
			await OnProductSelected(productModel, productId.Value);
		}
	}

	private void RecalculateSequences()
	{
		for (int i = 0; i < _purchaseProducts.Count; i++)
		{
			_purchaseProducts[i].Seq = i;
		}
	}

	private async Task OnProductSelected(PurchaseProductModel productModel, Guid productId)
	{
		if (productId != Guid.Empty)
		{
			try
			{
				var request = new GetProductRequest { ProductId = productId };
				var response = await ProductService.GetProductAsync(request);
				if (response.Status)
				{
					var product = response.Data;
					
				// Usar el precio del producto 
				if (productModel.UnitPrice == 0)
				{
					// The catalogue price is copied only when the line has no price yet, so a
					// price typed before choosing the product is kept.
					productModel.UnitPrice = product.Price;
				}
				// Usar el IVA del producto directamente
				productModel.Iva = product.Iva;
					
					CalculateProductTotal(productModel);
				}
			}
			catch (Exception ex)
			{
				Snackbar.Add(Err.Ui.ActionError, Severity.Error, "cargar el producto", ex.Message);
			}
		}
		else
		{
			// Si no hay producto seleccionado, limpiar los valores
			productModel.UnitPrice = 0;
			productModel.CostPrice = 0;
			productModel.Iva = 0;
			productModel.SubTotal = 0;
			productModel.NetAmount = 0;		}		StateHasChanged();
	}

	private void CalculateProductTotal(PurchaseProductModel product)
	{
		// UnitPrice is treated as IVA-inclusive and Iva as a percentage, e.g. Quantity 2,
		// UnitPrice 121, Iva 21 gives SubTotal 242 and NetAmount 242 / 1.21 = 200.
		if (product != null && product.Quantity > 0 && product.UnitPrice > 0)
		{
			// Calcular subtotal con IVA incluido
			product.SubTotal = product.Quantity * product.UnitPrice;
			
			// Calcular neto usando IVA del producto
			if (product.Iva > 0)
			{
				product.NetAmount = product.SubTotal / (1 + (product.Iva / 100));
			}
			else
			{
				product.NetAmount = product.SubTotal;
			}
		}
		else
		{
			// A zero quantity or price zeroes the line, so it adds nothing to the purchase totals.
			product!.SubTotal = 0;
			product.NetAmount = 0;
		}
		
		// Recalcular totales de la compra
		CalculateTotals();
		StateHasChanged();
	}

	/// <summary>
	/// A typed Neto only lasts while the line subtotals sum to zero, because CalculateTotals
	/// otherwise overwrites it with the lines' net.
	/// </summary>
	private void OnNetoChanged(decimal value)
	{
		_purchase.Neto = value;
		CalculateTotals();
	}

	private void OnIva105Changed(decimal? value)
	{
		_purchase.Iva105 = value;
		CalculateTotals();
	}

	private void OnIva210Changed(decimal? value)
	{
		_purchase.Iva210 = value;
		CalculateTotals();
	}

	private void OnIva270Changed(decimal? value)
	{
		_purchase.Iva270 = value;
		CalculateTotals();
	}

	private void OnImpNoGrabadosChanged(decimal? value)
	{
		_purchase.ImpNoGrabados = value;
		CalculateTotals();
	}

	private void OnPerceptionIBChanged(decimal? value)
	{
		_purchase.PerceptionIB = value;
		CalculateTotals();
	}

	private void OnInternalTaxesChanged(decimal? value)
	{
		_purchase.InternalTaxes = value;
		CalculateTotals();
	}

	/// <summary>
	/// IVA per line is SubTotal minus NetAmount. For example, one line with net 200 and subtotal
	/// 242, Iva105 10 and ImpNoGrabados 5 gives Neto 200, IvaTotal 42 + 10 = 52 and Total 200 + 52
	/// + 5 = 257.
	/// </summary>
	private void CalculateTotals()
	{
		// Calcular Neto sumando los netos de todos los productos
		decimal netoSum = _purchaseProducts.Sum(p => p.NetAmount);
		
		// Calcular IVA de cada producto
		decimal ivaProductos = _purchaseProducts.Sum(p => p.SubTotal - p.NetAmount);
		
		// Calcular IVA Total sumando el IVA de productos + los ivas adicionales
		if (_purchaseProducts.Sum(p => p.SubTotal) > 0)
		{
			_purchase.Neto = netoSum;
			_purchase.IvaTotal = ivaProductos +
								 (_purchase.Iva105 ?? 0) +
								 (_purchase.Iva210 ?? 0) +
								 (_purchase.Iva270 ?? 0);
		}
		else
		{
			_purchase.IvaTotal = (_purchase.Iva105 ?? 0) +
								 (_purchase.Iva210 ?? 0) +
								 (_purchase.Iva270 ?? 0);
		}
		
		// Calcular Total: Neto + IVA Total + Imp.No Gravados + Perc.IB + Imp.Internos
		_purchase.Total = _purchase.Neto +
						  _purchase.IvaTotal +
						  (_purchase.ImpNoGrabados ?? 0) +
						  (_purchase.PerceptionIB ?? 0) +
						  (_purchase.InternalTaxes ?? 0);
	}

	private async Task Save()
	{
		if (_isSaving) return;
		// Checks run in a fixed order and stop at the first failure: form rules, at least one
		// line, valid lines, no duplicate products, date, invoice number, provider.
		await _form.ValidateAsync();
		if (!_form.IsValid)
		{
			return;
		}

		// Validaciones adicionales
		if (!_purchaseProducts.Any())
		{
			Snackbar.Add(Err.Ui.MustAddAtLeastOneProduct, Severity.Warning);
			return;
		}

		// Verificar que todos los productos tengan datos válidos
		var invalidProducts = _purchaseProducts.Where(p => 
			p.ProductId == Guid.Empty || 
			p.Quantity <= 0 || 
			p.UnitPrice <= 0 ||
			p.CostPrice < 0).ToList();

		if (invalidProducts.Any())
		{
			Snackbar.Add("Hay productos con datos inválidos. Verifique que todos tengan producto seleccionado, cantidad y precio válidos.", Severity.Error);
			return;
		}

		// Verificar productos duplicados
		var duplicates = _purchaseProducts.GroupBy(p => p.ProductId).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
		if (duplicates.Any())
		{
			Snackbar.Add("No se pueden agregar productos duplicados en la misma compra", Severity.Error);
			return;
		}

		// Asignamos la fecha del datepicker al modelo antes de guardar
		if (_invoiceDate.HasValue)
		{
			_purchase.InvoiceDt = _invoiceDate.Value;
		}
		else
		{
			Snackbar.Add("La fecha de factura es requerida", Severity.Error);
			return;
		}

		// Validar campos requeridos
		if (string.IsNullOrWhiteSpace(_purchase.InvoiceNumber))
		{
			Snackbar.Add("El número de factura es requerido", Severity.Error);
			return;
		}

		if (_purchase.ProviderId == Guid.Empty)
		{
			Snackbar.Add("Debe seleccionar un proveedor", Severity.Error);
			return;
		}

		// Attaching the lines and recomputing just before sending keeps the totals in step with
		// the lines actually saved.
		_purchase.PurchaseProducts = _purchaseProducts;
		CalculateTotals();

		_isSaving = true;
		StateHasChanged();

		try
		{
			ServiceResponse<SavePurchaseResponse> response;
			// Both branches make the same call; PurchaseId only chooses which success message is
			// shown.
			if (PurchaseId.HasValue)
			{
				response = await PurchaseService.SavePurchaseAsync(_purchase);
			}
			else
			{
				response = await PurchaseService.SavePurchaseAsync(_purchase);
			}

			if (response.Status)
			{
				Snackbar.Add(
					PurchaseId.HasValue ? "Compra actualizada correctamente. El stock ha sido actualizado." : "Compra creada correctamente. El stock ha sido actualizado.", 
					Severity.Success);
				// Ok(true) lets the opener tell a completed save apart from a cancel.
				MudDialog.Close(DialogResult.Ok(true));
			}
			else
			{
				Snackbar.Add(response.Error.ErrorMessage, Severity.Error);
			}
		}
		catch (Exception ex)
		{
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs on success, failure and exception alike, so the save button is always released.
			_isSaving = false;
			StateHasChanged();
		}
	}

	private async Task Cancel()
	{
		MudDialog.Cancel();
		await Task.CompletedTask;
	}
}
