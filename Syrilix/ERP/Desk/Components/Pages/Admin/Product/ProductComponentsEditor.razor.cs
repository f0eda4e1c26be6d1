/*
 * Holds an editable in-memory list of a product's component rows, which a caller reads back
 * through GetComponents. When ProductId is set, initialization loads the stored components from
 * the product service. Picking a product fetches its details and appends a row with quantity 1,
 * rejecting duplicates. Removal changes only the local list, and nothing here writes back to the
 * service.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Desk.Components.Pages.Admin.Product;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

public partial class ProductComponentsEditor : ComponentBase {

	[Parameter]
	public Guid ProductId { get; set; }

	[Inject]
	private IProductService ProductService { get; set; } = null!;

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Parameter]
	public string Placeholder { get; set; } = "Buscar producto por nombre...";

	private List<ProductComponentDto> _components = [];
	private Guid? _selectedProductIdToAdd;

	protected override async Task OnInitializedAsync() {
		// With an empty id no load is made, so the list stays empty.
		if (ProductId != Guid.Empty)
			await LoadComponents();
	}
	/// <summary>
	/// Returns the live list itself, so the caller sees every add and remove made here.
	/// </summary>
	public List<ProductComponentDto> GetComponents() {
		return _components;
	}
	private async Task LoadComponents() {
		var result = await ProductService.GetProductComponentsAsync(ProductId);
		if (result.Status)
			_components = result.Data;
		else {
			// On failure the list is reset to empty and the service's error message is shown.
			_components = [];
			Snackbar.Add(result.Error.ErrorMessage, Severity.Error);
		}
	}

	private async Task OnProductIdSelected(Guid? productId) {
		if (productId == null || productId == Guid.Empty) return;

		// Duplicates are matched on component product id; clearing the selection resets the search
		// box.
		if (_components.Any(c => c.ComponentProductId == productId)) {
			Snackbar.Add("Este producto ya está en la lista de componentes.", Severity.Warning);
			_selectedProductIdToAdd = null;
			return;
		}

		// Buscamos info del producto para mostrarla en la tabla
		var productResult = await ProductService.GetProductAsync(productId.Value);
		// When the product lookup fails, no row is added and the selection is left as it was.
		if (productResult.Status) {
			_components.Add(new ProductComponentDto {
				ParentProductId = ProductId,
				ComponentProductId = productResult.Data.ProductId,
				ChildProductName = productResult.Data.Name,
				ChildProductCode = productResult.Data.Barcode ?? productResult.Data.ProductId.ToString(),
				Quantity = 1 // Cantidad inicial por defecto
			});

			// Limpiar el buscador para el siguiente producto
			_selectedProductIdToAdd = null;
		} else {
			Snackbar.Add(productResult.Error.ErrorMessage, Severity.Error);
		}
	}

	/// <summary>
	/// Only the local list changes; no service call is made.
	/// </summary>
	private void RemoveComponent(ProductComponentDto component) {
		_components.Remove(component);
	}
}
