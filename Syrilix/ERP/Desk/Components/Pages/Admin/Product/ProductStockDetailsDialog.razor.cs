/*
 * Dialog that fetches one product and shows its per-warehouse stock settings together with its
 * unit label. The view stays in a loading state until the fetch completes. A failed call or
 * missing data yields an empty stock list rather than null.
 */
using Syrilix.ERP.Client.Services.Admin;
using Syrilix.ERP.Models.Admin.Product;
using Syrilix.ERP.Models.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.Admin.Product;

public partial class ProductStockDetailsDialog : ComponentBase {
	[CascadingParameter] private IMudDialogInstance MudDialog { get; set; } = null!;

	[Parameter] public Guid ProductId { get; set; }
	[Parameter] public string ProductName { get; set; } = string.Empty;

	[Inject] private IProductService ProductService { get; set; } = null!;

	private bool _loading = true;
	private string _unitName = string.Empty;
	private List<WarehouseStockDto>? _stockSettings;

	protected override async Task OnInitializedAsync() {
		var product = await ProductService.GetProductAsync(ProductId);
		if (product?.Status == true && product.Data is not null) {
			// The abbreviation is preferred, then the full unit name, then an empty label.
			_unitName = product.Data.UnitAbbreviation ?? product.Data.UnitName ?? string.Empty;
			_stockSettings = product.Data.StockSettings ?? [];
		} else {
			_stockSettings = [];
		}
		// Both branches set a non-null list before loading ends.
		_loading = false;
	}

	private void Close() => MudDialog.Close();
}
